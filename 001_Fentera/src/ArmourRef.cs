using UnityEngine;

public class ArmourRef : DefenceEquipmentRef
{
    /// <summary>
    /// Asset bundle name substituted into "eq/armour/{0}" to find the Armour prefab.
    /// </summary>
    [SerializeField, AssetBundleLink(typeof(Armour), "eq/armour/{0}", true)] private string m_armour;

    public override Equipment.EquipmentType Type { get { return Equipment.EquipmentType.Armour; } }
    public override string EquipmentPrefabPath { get { return m_armour; } }
    public override PlayerDefenceStat Stat { get { return Player.Instance.DefenceArmour; } }
}
