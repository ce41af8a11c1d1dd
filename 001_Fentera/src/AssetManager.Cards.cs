/*
 * Declares AssetManager's card-related asset libraries, each tied to the asset bundle named by its
 * constructor string. They are created together with the manager and filled when LoadAssets walks
 * AllAssetLibraries.
 */
using UnityEngine;

public partial class AssetManager
{
    /// <summary>
    /// The bundle name is appended to the load context's BundlePath, so the context's prefix
    /// decides where this name is looked up.
    /// </summary>
    private AssetLibrary<Card> m_cards = new AssetLibrary<Card>("cards");
    public AssetLibrary<Card> Cards { get { return m_cards; } }


    private AssetLibrary<CardMark> m_cardMarks = new AssetLibrary<CardMark>("cardmarks");
    public AssetLibrary<CardMark> CardMarks { get { return m_cardMarks; } }


    private AssetLibrary<CardAppearance> m_cardAppearances = new AssetLibrary<CardAppearance>("cardappearances");
    public AssetLibrary<CardAppearance> CardAppearances { get { return m_cardAppearances; } }


    private AssetLibrary<TokenAppearance> m_tokenAppearances = new AssetLibrary<TokenAppearance>("tokenappearances");
    public AssetLibrary<TokenAppearance> TokenAppearances { get { return m_tokenAppearances; } }


    private AssetLibrary<Trait> m_traits = new AssetLibrary<Trait>("traits");
    public AssetLibrary<Trait> Traits { get { return m_traits; } }


    private AssetLibrary<TraitCategory> m_traitCategories = new AssetLibrary<TraitCategory>("traitcategories");
    public AssetLibrary<TraitCategory> TraitCategories { get { return m_traitCategories; } }
}
