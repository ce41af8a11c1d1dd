// The first scene's deck builder: the states the builder's machine runs, its decks and the menu it pushes, added to the
// deck builder the challenge map opens (FirstScene.Attract.cs), with the references the scene would set.
using System.Collections.Generic;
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

        // The decks: encounters, equipment and the loadout, each a deck on the builder's mode column and two browsers,
        // the player's collection and the deck being built, within the builder's browser group; and the companion.
        GameObject prefabs = PrefabHolder(a_root, "DeckBuilderPrefabs");
        CardBrowserLayout browserLayout = Child<CardBrowserLayout>(prefabs, "CardBrowserLayout");
        CardContainerLayout deckLayout = Child<CardContainerLayout>(prefabs, "DeckLayout");
        CardAppearance deckAppearance = Child<CardAppearance>(prefabs, "DeckAppearance");

        GameObject modes = deckBuilder.ModeSelectableGroup.gameObject;
        GameObject browsers = deckBuilder.BrowserSelectableGroup.gameObject;
        EncounterDeckBuilderMode encounterMode = BrowserMode<EncounterDeckBuilderMode>(modes, browsers, "Encounters", deckLayout, browserLayout, deckAppearance);
        EquipmentDeckBuilderMode equipmentMode = BrowserMode<EquipmentDeckBuilderMode>(modes, browsers, "Equipment", deckLayout, browserLayout, deckAppearance);
        LoadoutDeckBuilderMode loadoutMode = BrowserMode<LoadoutDeckBuilderMode>(modes, browsers, "Loadout", deckLayout, browserLayout, deckAppearance);
        CompanionDeckBuilderMode companionMode = CompanionMode(modes, browsers, prefabs, deckLayout, deckAppearance);
        var allModes = new DeckBuilderMode[] { encounterMode, equipmentMode, loadoutMode, companionMode };
        Set(deckBuilder, "m_allModes", allModes);
        var decks = new List<UISelectable>();
        foreach (DeckBuilderMode mode in allModes)
        {
            decks.Add(mode.transform.Find("Deck").GetComponent<UISelectable>());
        }
        Set(deckBuilder.ModeSelectableGroup, "m_selectables", decks);
        Set(deckBuilder, "m_platinumLimitReachedText", new StringLink());
        Set(deckBuilder, "m_brimstoneLimitReachedText", new StringLink());

        // The menu that is up while the player picks a deck.
        GameObject ui = a_root.transform.Find("UI").gameObject;
        Set(a_root.GetComponent<MenuManager>(), "m_deckBuilderSelectModeMenu", Child<Menu>(ui, "DeckBuilderSelectModeMenu"));
    }

    /// <summary>
    /// A browser mode: the deck the player selects on the mode column, and the two browsers it builds the deck between.
    /// </summary>
    private static T BrowserMode<T>(GameObject a_modes, GameObject a_browsers, string a_name, CardContainerLayout a_deckLayout, CardBrowserLayout a_browserLayout, CardAppearance a_appearance) where T : DeckBuilderMode
    {
        T mode = Child<T>(a_modes, a_name);
        Set(mode, "m_traitCategories", new TraitCategory[0]);
        Set(mode, "m_deck", ModeDeck(mode.gameObject, a_deckLayout, a_appearance));

        GameObject browsers = Child<Transform>(a_browsers, a_name).gameObject;
        Set(mode, "m_cardSetBrowser", Browser(browsers, "CardSetBrowser", a_browserLayout));
        Set(mode, "m_deckBrowser", Browser(browsers, "DeckBrowser", a_browserLayout));
        Set(mode, "m_addText", new StringLink());
        return mode;
    }

    /// <summary>
    /// A mode's deck on the mode column: its container holds the deck's cards, a second container the cards of the pool
    /// that are not shown.
    /// </summary>
    private static DeckBuilderDeck ModeDeck(GameObject a_mode, CardContainerLayout a_layout, CardAppearance a_appearance)
    {
        CardContainer container = Child<CardContainer>(a_mode, "Deck");
        container.gameObject.AddComponent<UISelectable>();
        Set(container, "m_layoutPrefab", a_layout);
        DeckBuilderDeck deck = container.gameObject.AddComponent<DeckBuilderDeck>();
        Set(deck, "m_container", container);
        Set(deck, "m_cardPoolContainer", TableContainer(a_mode, "CardPool", a_layout));
        Set(deck, "m_appearance", a_appearance);
        Set(deck, "m_meshRenderer", Child<MeshRenderer>(container.gameObject, "Mesh"));
        return deck;
    }

    /// <summary>
    /// The companion mode: its deck on the mode column, a slot for each companion the campaign's challenges lead to
    /// (the owned ones dealt into it) and the container of the one chosen, within the builder's browser group.
    /// </summary>
    private static CompanionDeckBuilderMode CompanionMode(GameObject a_modes, GameObject a_browsers, GameObject a_prefabs, CardContainerLayout a_deckLayout, CardAppearance a_appearance)
    {
        CompanionDeckBuilderMode mode = Child<CompanionDeckBuilderMode>(a_modes, "Companions");
        Set(mode, "m_traitCategories", new TraitCategory[0]);
        Set(mode, "m_deck", ModeDeck(mode.gameObject, a_deckLayout, a_appearance));

        // A slot: a container of one companion's cards, selectable while it holds one.
        UICompanionDeckSlot slotPrefab = Child<UICompanionDeckSlot>(a_prefabs, "CompanionSlot");
        Set(slotPrefab, "m_container", GroupContainer(slotPrefab.gameObject, "Container", a_deckLayout));
        Set(slotPrefab, "m_titleLabel", Label(slotPrefab.gameObject, "Title"));
        Set(slotPrefab, "m_label", Label(slotPrefab.gameObject, "Requirement"));
        Set(slotPrefab, "m_requirementString", new StringLink());
        Set(mode, "m_slotPrefab", slotPrefab);

        GameObject browser = Child<Transform>(a_browsers, "Companions").gameObject;
        UISelectableGroup slotGroup = browser.AddComponent<UISelectableGroup>();
        Set(slotGroup, "m_fallthroughSelectable", Child<UISelectable>(browser, "Fallthrough"));
        Set(mode, "m_slotSelectableGroup", slotGroup);
        Set(mode, "m_slotGrid", Child<UIGrid>(browser, "Slots"));
        CardContainer chosen = GroupContainer(browser, "Chosen", a_deckLayout);
        chosen.gameObject.AddComponent<CardMotionConfig>();
        Set(mode, "m_deckContainer", chosen);
        Set(mode, "m_addText", new StringLink());
        Set(mode, "m_replaceText", new StringLink());
        Set(mode, "m_slotsTransition", Child<Transition>(browser, "SlotsTransition"));
        Set(mode, "m_removeFlightPath", ScriptableObject.CreateInstance<FlightPath>());
        return mode;
    }

    /// <summary>
    /// A container whose cards are selectable in its own group.
    /// </summary>
    private static CardContainer GroupContainer(GameObject a_parent, string a_name, CardContainerLayout a_layout)
    {
        var containerObject = new GameObject(a_name);
        containerObject.transform.SetParent(a_parent.transform, false);
        UISelectableGroup group = containerObject.AddComponent<UISelectableGroup>();
        Set(group, "m_fallthroughSelectable", Child<UISelectable>(containerObject, "Fallthrough"));
        CardContainer container = containerObject.AddComponent<CardContainer>();
        Set(container, "m_layoutPrefab", a_layout);
        Set(container, "m_selectableGroup", group);
        Set(container, "m_cardsSelectable", true);
        return container;
    }

    /// <summary>
    /// A browser of cards: the layout controller that moves its page is in the browser's group.
    /// </summary>
    private static CardBrowser Browser(GameObject a_parent, string a_name, CardBrowserLayout a_layout)
    {
        CardContainer container = GroupContainer(a_parent, a_name, a_layout);
        UISelectable layoutController = Child<UISelectable>(container.gameObject, "LayoutController");
        Set(container.SelectableGroup, "m_selectables", new List<UISelectable> { layoutController });
        CardBrowser browser = container.gameObject.AddComponent<CardBrowser>();
        Set(browser, "m_layoutController", layoutController);
        return browser;
    }
}
