/*
 * Asset link fixed to Addon assets and resolved through the AssetManager's Addons library.
 */
using System;

[Serializable]
public class AddonLink : AssetLink<Addon>
{
    public AddonLink()
    {
    }

    /// <summary>
    /// Links to a_addon at once through Set.
    /// </summary>
    public AddonLink(Addon a_addon)
    {
        Set(a_addon);
    }

    public override Type Type
    {
        get
        {
            return typeof(Addon);
        }
    }

    public override IAssetQuery<Addon> AssetLibrary
    {
        get
        {
            return AssetManager.Instance.Addons;
        }
    }
}
