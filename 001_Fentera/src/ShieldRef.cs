/*
 * Asset reference for a shield that reports the Shield equipment type, the stored prefab path, and
 * the player's shield defence stat.
 */
using UnityEngine;

public class ShieldRef : DefenceEquipmentRef
{
    [SerializeField, AssetBundleLink(typeof(Shield), "eq/shield/{0}", true)] private string m_shield;

    public override Equipment.EquipmentType Type { get { return Equipment.EquipmentType.Shield; } }
    public override string EquipmentPrefabPath { get { return m_shield; } }
    public override PlayerDefenceStat Stat { get { return Player.Instance.DefenceShield; } }
}
