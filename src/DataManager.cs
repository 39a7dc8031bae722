using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ship and weapon settings, loaded from their list assets on first use.
/// </summary>
public class DataManager : Singleton<DataManager>
{
    public List<WarShipData> WarShipDatas = Resources.Load<WarShipDataList>("data_warship_all").WarShipDatas;
    public List<DamageData> DamageDatas = Resources.Load<DamageDataList>("data_damage_all").DamageDatas;

    /// <summary>
    /// Index of the selected ship in WarShipDatas.
    /// </summary>
    public int WarShip;
}
