/*
 * Asset holding a list of DamageData entries and a string identifier for that list.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "data_damage_all", menuName = "DamageDataList")]
public class DamageDataList : ScriptableObject
{
    public List<DamageData> DamageDatas;
    public string DamageListID = "DamageDataList";
}
