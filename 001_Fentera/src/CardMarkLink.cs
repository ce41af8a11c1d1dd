using System;

/// <summary>
/// Looks up CardMark assets in AssetManager's CardMarks library.
/// </summary>
[Serializable]
public class CardMarkLink : AssetLink<CardMark>
{
    public override Type Type
    {
        get { return typeof(CardMark); }
    }

    public override IAssetQuery<CardMark> AssetLibrary
    {
        get { return AssetManager.Instance.CardMarks; }
    }
}
