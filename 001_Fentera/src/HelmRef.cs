using UnityEngine;

public class HelmRef : DefenceEquipmentRef
{
    /// <summary>
    /// Asset bundle name substituted into "eq/helm/{0}" to find the Helm prefab.
    /// </summary>
    [SerializeField, AssetBundleLink(typeof(Helm), "eq/helm/{0}", true)] private string m_helm;

    public override Equipment.EquipmentType Type { get { return Equipment.EquipmentType.Helm; } }
    public override string EquipmentPrefabPath { get { return m_helm; } }
    public override PlayerDefenceStat Stat { get { return Player.Instance.DefenceHelm; } }
}
