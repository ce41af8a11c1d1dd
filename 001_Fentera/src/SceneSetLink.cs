using System;

/// <summary>
/// Serialized reference to a scene set asset, resolved through the asset manager.
/// </summary>
[Serializable]
public class SceneSetLink : AssetLink<SceneSet>
{
    public override Type Type
    {
        get { return typeof(SceneSet); }
    }

    public override IAssetQuery<SceneSet> AssetLibrary
    {
        get { return AssetManager.Instance.SceneSets; }
    }
}
