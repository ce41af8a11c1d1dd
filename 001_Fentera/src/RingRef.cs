/*
 * Names a ring's prefab by asset bundle path, reports type Ring, and uses the player's ring
 * defence stat.
 */
using UnityEngine;

public class RingRef : DefenceEquipmentRef
{
    [SerializeField]
    [AssetBundleLink(typeof(Ring), "eq/ring/{0}")]
    private string m_ring = null;

    public override Equipment.EquipmentType Type => Equipment.EquipmentType.Ring;

    public override string EquipmentPrefabPath => m_ring;

    public override PlayerDefenceStat Stat => Player.Instance.DefenceRings;
}
