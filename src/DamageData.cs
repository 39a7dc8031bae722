using System;
using UnityEngine;

/// <summary>
/// Which parts a weapon hits: every part, the hit part and its neighbours, or the hit part alone.
/// </summary>
public enum DamageArea
{
    DamageArea_All,
    DamageArea_Area,
    DamageArea_Single
}

/// <summary>
/// Settings for one weapon; WarShip.TakeDamage reads it by index from DataManager.DamageDatas.
/// </summary>
[Serializable]
[CreateAssetMenu(fileName = "data_damage_", menuName = "DamageData")]
public class DamageData : ScriptableObject
{
   [Header("ID")] public int Id;
    [Header("名称")] public string Name;
    [Header("伤害")] public int Damage;
    [Header("冷却时间")] public float CD;
    [Header("Fx")] public GameObject Fx;
    [Header("价格")] public int Price;
    [Header("Icon")] public Sprite Icon;
    [Header("特效表现方式")] public DamageMode DamageMode;
    [Header("伤害区域")] public DamageArea DamageArea;
    /// <summary>
    /// Entry i scales damage to parts i+1 away on both sides of the hit part; zero skips that
    /// distance.
    /// </summary>
    [Header("伤害区域系数")] public float[] DamageAreaRatio;
}
