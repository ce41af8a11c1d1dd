using UnityEngine;

public class ArtifactRef : EquipmentRef
{
    /// <summary>
    /// Asset bundle name substituted into "eq/artifact/{0}" to find the Artifact prefab.
    /// </summary>
    [SerializeField, AssetBundleLink(typeof(Artifact), "eq/artifact/{0}", true)] private string m_artifact;

    public override Equipment.EquipmentType Type { get { return Equipment.EquipmentType.Artifact; } }
    public override string EquipmentPrefabPath { get { return m_artifact; } }
}
