// The first scene's deck builder: the states the builder's machine runs and the menu it pushes, added to the deck builder
// the challenge map opens (FirstScene.Attract.cs), with the references the scene would set.
using UnityEngine;

public static partial class FirstScene
{
    private static void CreateDeckBuilder(GameObject a_root, GameObject a_states)
    {
        GameObject table = a_root.transform.Find("CardTable").gameObject;
        DeckBuilder deckBuilder = table.GetComponentInChildren<DeckBuilder>(true);

        // The builder's states: it comes in, the player picks a deck to build, builds it, or goes back to the map.
        GameObject states = Child<Transform>(deckBuilder.gameObject, "States").gameObject;
        states.AddComponent<DeckBuilderState_In>();
        states.AddComponent<DeckBuilderState_SelectMode>();
        states.AddComponent<DeckBuilderState_Build>();
        DeckBuilderState_Back back = states.AddComponent<DeckBuilderState_Back>();
        Set(back, "m_challengeDescriptionTransition", Child<Transition>(deckBuilder.gameObject, "ChallengeDescription"));

        // No card trait is hidden from a card not yet seen; the token trait comes from the campaign's traits.
        Set(deckBuilder, "m_unseenCardTraits", new DeckBuilder.UnseenCardTrait[0]);
        Set(deckBuilder, "m_tokenCardTrait", new Card.CardTrait { TraitLink = new TraitLink { m_id = "Trait_TestToken", m_assetGuid = "trait-testtoken" } });

        // The menu that is up while the player picks a deck.
        GameObject ui = a_root.transform.Find("UI").gameObject;
        Set(a_root.GetComponent<MenuManager>(), "m_deckBuilderSelectModeMenu", Child<Menu>(ui, "DeckBuilderSelectModeMenu"));
    }
}
