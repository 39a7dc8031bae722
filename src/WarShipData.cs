/*
 * ScriptableObject asset, created from the asset menu, holding one warship's stats.
 * WarShip.InitWarShip reads Hp as the ship's maxHp.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "data_warship_", menuName = "WarShipData")]
public class WarShipData : ScriptableObject
{
   [Header("ID")] public int Id;
    [Header("名称")] public string Name;
    [Header("血量")] public int Hp;
    [Header("预设")] public WarShip Prefab;
    [Header("价格")] public int Price;
    [Header("Icon")] public Sprite Icon;
}
