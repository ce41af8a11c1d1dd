// The first scene's deal of a challenge started from the deck builder: the builder's start state, and the ring on the card
// table that CardTableManager deals the chosen decks through before they land in the table's decks, with the references
// the scene would set.
using Fentera.Particles;
using Fentera.Particles.Forces;
using UnityEngine;

public static partial class FirstScene
{
    private static void CreateDeal(GameObject a_root, GameObject a_states)
    {
        GameObject table = a_root.transform.Find("CardTable").gameObject;

        // The builder's start: pressed once every deck is ready, it closes the builder and the map deals the challenge.
        DeckBuilder deckBuilder = table.GetComponentInChildren<DeckBuilder>(true);
        deckBuilder.transform.Find("States").gameObject.AddComponent<DeckBuilderState_Start>();

        // The deal ring: the challenge card and the decks' cards are dealt into it, turn round the table and land in
        // their decks.
        var deal = new GameObject("DealSequence");
        deal.transform.SetParent(table.transform, false);
        CardParticleWorld particleWorld = Child<CardParticleWorld>(deal, "CardParticleWorld");
        CardContainer dealContainer = TableContainer(deal, "DealContainer", a_root.transform.Find("IntroPrefabs/DealLayout").GetComponent<CardContainerLayout>());
        DealSequenceCardContainerController cardController = dealContainer.gameObject.AddComponent<DealSequenceCardContainerController>();
        Set(cardController, "m_container", dealContainer);
        Set(cardController, "m_cardParticleWorld", particleWorld);
        Set(cardController, "m_orbitForce", dealContainer.gameObject.AddComponent<CardParticleOrbitForce>());

        CardTableManager cardTableManager = table.GetComponentInChildren<CardTableManager>(true);
        Set(cardTableManager, "m_cardController", cardController);
        Set(cardTableManager, "m_orbitProperties", new CardParticleOrbitForce.OrbitPropertyTween[0]);
        Set(a_root.GetComponent<DeckManager>(), "m_dealSequenceController", cardController);

        // The camera's ease from the deal onto the map.
        Set(a_states.GetComponent<GameState_Map>(), "m_dealAnimationCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)));

        // The dealer's animations that the deal waits on: the controller is content, the bundle "animators".
        table.transform.Find("Dealer").GetComponent<Animator>().runtimeAnimatorController = SceneAnimatorController("DealerController");

        // The dealer's deck changes: the challenge's dealer cards are shown from their deck before they join the deal.
        DeckTamperer deckTamperer = cardTableManager.gameObject.AddComponent<DeckTamperer>();
        CardContainerLayout layoutPrefab = a_root.transform.Find("TablePrefabs/CardContainerLayout").GetComponent<CardContainerLayout>();
        Set(deckTamperer, "m_deckChangesDeck", TableContainer(deal, "DeckChangesDeck", layoutPrefab));
        Set(deckTamperer, "m_deckChangesContainer", TableContainer(deal, "DeckChangesContainer", layoutPrefab));
    }

    /// <summary>
    /// An animator controller of the scene's: the bundle "animators" of the assets folder holds them. Null when it has none.
    /// </summary>
    private static RuntimeAnimatorController SceneAnimatorController(string a_name)
    {
        AssetBundle bundle = null;
        foreach (AssetBundle loaded in AssetBundle.GetAllLoadedAssetBundles())
        {
            if (loaded.name == "animators")
            {
                bundle = loaded;
            }
        }
        string path = System.IO.Path.Combine(Application.dataPath, "animators");
        if (bundle == null && System.IO.File.Exists(path))
        {
            bundle = AssetBundle.LoadFromFile(path);
        }
        return bundle != null ? bundle.LoadAsset<RuntimeAnimatorController>(a_name) : null;
    }
}
