/*
 * Asset link fixed to AddonSet assets and resolved through the AssetManager's AddonSets library.
 */
using System;

[Serializable]
public class AddonSetLink : AssetLink<AddonSet>
{
    public AddonSetLink()
    {
    }

    /// <summary>
    /// Links to a_addonSet at once through Set.
    /// </summary>
    public AddonSetLink(AddonSet a_addonSet)
    {
        Set(a_addonSet);
    }

    public override Type Type
    {
        get
        {
            return typeof(AddonSet);
        }
    }

    public override IAssetQuery<AddonSet> AssetLibrary
    {
        get
        {
            return AssetManager.Instance.AddonSets;
        }
    }
}
