using System;

/// <summary>
/// Link to a level prop prefab in an asset bundle.
/// </summary>
[Serializable]
public class LevelPropAssetBundleLink : AssetBundleLinkDefinition
{
    protected override Type LinkType
    {
        get { return typeof(LevelProp); }
    }

    protected override string LinkDefaultBundle
    {
        get { return null; }
    }

    protected override bool LinkRequired
    {
        get { return false; }
    }
}
