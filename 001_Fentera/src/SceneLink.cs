using System;

/// <summary>
/// Serialized reference to a scene asset, resolved through the asset manager.
/// </summary>
[Serializable]
public class SceneLink : AssetLink<Scene>
{
    public override Type Type
    {
        get { return typeof(Scene); }
    }

    public override IAssetQuery<Scene> AssetLibrary
    {
        get { return AssetManager.Instance.Scenes; }
    }
}
