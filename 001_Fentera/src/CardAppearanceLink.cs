using System;

/// <summary>
/// Looks up CardAppearance assets in AssetManager's CardAppearances library.
/// </summary>
[Serializable]
public class CardAppearanceLink : AssetLink<CardAppearance>
{
    public override Type Type
    {
        get { return typeof(CardAppearance); }
    }

    public override IAssetQuery<CardAppearance> AssetLibrary
    {
        get { return AssetManager.Instance.CardAppearances; }
    }
}
