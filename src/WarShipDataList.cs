/*
 * Asset holding a list of WarShipData entries and a string identifier field.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "data_warship_all", menuName = "WarShipDataList")]
public class WarShipDataList : ScriptableObject
{
    public List<WarShipData> WarShipDatas;
    public string PlanetListID = "WarShipDataList";
}
