/// <summary>
/// Asset link fixed to CardSet assets and looked up in the AssetManager's CardSets library.
/// </summary>
[System.Serializable]
public class CardSetLink : AssetLink<CardSet>
{
    public override System.Type Type
    {
        get { return typeof(CardSet); }
    }

    public override IAssetQuery<CardSet> AssetLibrary
    {
        get { return AssetManager.Instance.CardSets; }
    }
}
