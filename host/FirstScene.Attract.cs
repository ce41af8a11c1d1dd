// The first scene's attract screen: the cards, camera and menu GameState_Attract shows, and the challenge map screen its
// press goes on to, with the references the scene would set.
using System.Collections.Generic;
using Fentera.Particles;
using UnityEngine;

public static partial class FirstScene
{
    private static void CreateAttract(GameObject a_root, GameObject a_states)
    {
        GameObject table = a_root.transform.Find("CardTable").gameObject;

        GameObject prefabs = PrefabHolder(a_root, "AttractPrefabs");

        // The attract cards float in a particle cloud; past the layout's limit they only count towards the pile.
        LimitCardContainerLayout attractLayout = Child<LimitCardContainerLayout>(prefabs, "AttractLayout");
        Set(attractLayout, "m_limit", 8);
        Set(attractLayout, "m_useLayoutModel", true);

        // The starting deck is a pile on the table: the attract cards are dealt onto it with their fake count.
        CardContainerLayout pileLayout = Child<CardContainerLayout>(prefabs, "PileLayout");
        Set(pileLayout, "m_useLayoutModel", true);
        Set(a_root.GetComponent<DeckManager>().StartingDeck, "m_layoutPrefab", pileLayout);

        var attract = new GameObject("Attract");
        attract.transform.SetParent(table.transform, false);
        CardParticleWorld particleWorld = Child<CardParticleWorld>(attract, "CardParticleWorld");
        AttractCardContainerController cardController = Child<AttractCardContainerController>(attract, "AttractCards");
        Set(cardController, "m_container", TableContainer(cardController.gameObject, "Container", attractLayout));
        Set(cardController, "m_cardParticleWorld", particleWorld);

        // The attract camera: a pivot that sways around the table, holding the camera it is read from.
        CardCamera cardCamera = table.GetComponentInChildren<CardCamera>(true);
        AttractCamera attractCamera = Child<AttractCamera>(cardCamera.gameObject, "AttractCamera");
        Set(attractCamera, "m_camera", Child<Camera>(attractCamera.gameObject, "Camera"));
        attractCamera.enabled = false;
        Set(cardCamera, "m_attractCamera", attractCamera);

        // The dealer who plays the attract animation is the intro's (FirstScene.Intro.cs).

        // The attract menu: the title panels and the "press start" button.
        var ui = a_root.transform.Find("UI").gameObject;
        Menu attractMenu = Child<Menu>(ui, "AttractMenu");
        AttractScreen attractScreen = Child<AttractScreen>(attractMenu.gameObject, "AttractScreen");
        UISelectableGroup group = attractScreen.gameObject.AddComponent<UISelectableGroup>();
        UISelectable button = Child<UISelectable>(attractScreen.gameObject, "StartButton");
        Set(button, "m_isSelectable", false);
        Transition buttonTransition = button.gameObject.AddComponent<Transition>();
        Set(buttonTransition, "m_autoShow", false);
        Set(group, "m_selectables", new List<UISelectable> { button });
        Set(group, "m_defaultSelectable", button);
        Set(group, "m_fallthroughSelectable", button);
        Set(attractScreen, "m_cardController", cardController);
        Set(attractScreen, "m_topPanelTransition", Child<Transition>(attractScreen.gameObject, "TopPanel"));
        Set(attractScreen, "m_bottomPanelTransition", Child<Transition>(attractScreen.gameObject, "BottomPanel"));
        Set(attractScreen, "m_buttonTransition", buttonTransition);
        Set(attractScreen, "m_selectable", button);
        SoundSet challengeMapMusic = Music(attractScreen.gameObject, "ChallengeMapMusic");
        Set(attractScreen, "m_music", challengeMapMusic);

        GameState_Attract state = a_states.GetComponent<GameState_Attract>();
        Set(state, "m_attractMenu", attractMenu);
        Set(state, "m_attractScreen", attractScreen);
        Set(state, "m_music", Music(attract, "AttractMusic"));
        Set(state, "m_cardController", cardController);

        CreateChallengeMapScreen(a_root, a_states, table, prefabs, ui, challengeMapMusic);
    }

    /// <summary>
    /// The challenge map screen the attract screen's press goes on to: the section column, the challenge tabs, their
    /// displays, the camera over the map and the deck builder the map opens.
    /// </summary>
    private static void CreateChallengeMapScreen(GameObject a_root, GameObject a_states, GameObject a_table, GameObject a_prefabs, GameObject a_ui, SoundSet a_music)
    {
        // A section button: one for each section that has challenges.
        UISelectable sectionButtonObject = Child<UISelectable>(a_prefabs, "SectionButton");
        UIChallengeMapMenuButton sectionButtonPrefab = sectionButtonObject.gameObject.AddComponent<UIChallengeMapMenuButton>();
        sectionButtonObject.gameObject.AddComponent<Transition>();
        Set(sectionButtonPrefab, "m_titleLabel", Label(sectionButtonObject.gameObject, "Title"));
        Set(sectionButtonPrefab, "m_subheadingLabel", Label(sectionButtonObject.gameObject, "Subheading"));
        Set(sectionButtonPrefab, "m_sprite", Child<UISprite>(sectionButtonObject.gameObject, "Sprite"));

        // A challenge tab: one for each challenge card of the section's tiers.
        UISelectable tabObject = Child<UISelectable>(a_prefabs, "ChallengeTab");
        tabObject.gameObject.AddComponent<UIPanel>();
        tabObject.gameObject.AddComponent<PanelAlphaTween>();
        tabObject.gameObject.AddComponent<SelectionEffectTrigger>();
        UIChallengeNavTab tabPrefab = tabObject.gameObject.AddComponent<UIChallengeNavTab>();
        Set(tabPrefab, "m_icon", Child<UISprite>(tabObject.gameObject, "Icon"));
        Set(tabPrefab, "m_lockedIcon", Child<UISprite>(tabObject.gameObject, "LockedIcon"));
        Set(tabPrefab, "m_background", Child<UISprite>(tabObject.gameObject, "Background"));
        Set(tabPrefab, "m_selectable", tabObject);
        Set(tabPrefab, "m_goldBorder", Child<UISprite>(tabObject.gameObject, "GoldBorder"));
        Set(tabPrefab, "m_silverBorder", Child<UISprite>(tabObject.gameObject, "SilverBorder"));
        Set(tabPrefab, "m_completeTweens", new UITweener[0]);
        Set(tabPrefab, "m_unlockTweens", new UITweener[0]);
        Set(tabPrefab, "m_targetedTweens", new UITweener[0]);
        Set(tabPrefab, "m_pivot", Child<Transform>(tabObject.gameObject, "Pivot"));
        Set(tabPrefab, "m_centre", Child<Transform>(tabObject.gameObject, "Centre"));

        // The challenge map menu: the section column on the left, the tabs of the chosen section along the bottom.
        Menu challengeMapMenu = Child<Menu>(a_ui, "ChallengeMapMenu");
        Menu unlockMenu = Child<Menu>(a_ui, "ChallengeUnlockMenu");

        UIChallengeNav challengeNav = Child<UIChallengeNav>(challengeMapMenu.gameObject, "ChallengeNav");
        Set(challengeNav, "m_tabPrefab", tabPrefab);
        Set(challengeNav, "m_tabGrid", Child<UIGrid>(challengeNav.gameObject, "Tabs"));
        Set(challengeNav, "m_selectableGroup", challengeNav.gameObject.AddComponent<UISelectableGroup>());
        Set(challengeNav, "m_defaultDisplay", ChallengeNavDisplay(challengeNav.gameObject, "DefaultDisplay"));
        Set(challengeNav, "m_lockedDisplay", ChallengeNavDisplay(challengeNav.gameObject, "LockedDisplay"));

        UIChallengeMapMenu challengeMapMenuUI = Child<UIChallengeMapMenu>(challengeMapMenu.gameObject, "Sections");
        // The tabs sit within the section column's group, which the map locks the selection to.
        challengeNav.transform.SetParent(challengeMapMenuUI.transform, false);
        Transform sectionLocation = Child<Transform>(challengeMapMenuUI.gameObject, "SectionLocation");
        UIChallengeMapSection gameSection = Child<UIChallengeMapSection>(sectionLocation.gameObject, "GameSection");
        Set(gameSection, "m_challengeSet", ChallengeManager.ChallengeSetNames.ChallengeSet_Game);
        Set(gameSection, "m_title", new StringLink());
        Set(gameSection, "m_subHeading", new StringLink());
        UIGrid buttonGrid = Child<UIGrid>(challengeMapMenuUI.gameObject, "Buttons");
        Set(challengeMapMenuUI, "m_challengeMapMenu", challengeMapMenu);
        Set(challengeMapMenuUI, "m_unlockMenu", unlockMenu);
        Set(challengeMapMenuUI, "m_sectionLocation", sectionLocation);
        Set(challengeMapMenuUI, "m_sectionButtonPrefab", sectionButtonPrefab);
        Set(challengeMapMenuUI, "m_selectableGroup", challengeMapMenuUI.gameObject.AddComponent<UISelectableGroup>());
        Set(challengeMapMenuUI, "m_gridSelectableGroup", buttonGrid.gameObject.AddComponent<UISelectableGroup>());
        Set(challengeMapMenuUI, "m_buttonGrid", buttonGrid);
        Set(challengeMapMenuUI, "m_challengeNav", challengeNav);

        // The view over the challenge map.
        CardCamera cardCamera = a_table.GetComponentInChildren<CardCamera>(true);
        Set(cardCamera, "m_challengeMapCamera", TableCamera(cardCamera.gameObject, "ChallengeMapCamera"));
        Set(cardCamera, "m_deckBuilderCamera", TableCamera(cardCamera.gameObject, "DeckBuilderCamera"));

        // The deck builder the challenge map opens; it hides itself once set up.
        DeckBuilder deckBuilder = Child<DeckBuilder>(a_table, "DeckBuilder");
        Set(deckBuilder, "m_stateMachine", deckBuilder.gameObject.AddComponent<DeckBuilderStateMachine>());
        Set(deckBuilder, "m_allModes", new DeckBuilderMode[0]);
        UISelectableGroup modeGroup = Child<UISelectableGroup>(deckBuilder.gameObject, "Modes");
        Set(modeGroup, "m_fallthroughSelectable", Child<UISelectable>(modeGroup.gameObject, "Fallthrough"));
        Set(deckBuilder, "m_modeSelectableGroup", modeGroup);
        Set(deckBuilder, "m_browserSelectableGroup", Child<UISelectableGroup>(deckBuilder.gameObject, "Browser"));
        Set(deckBuilder, "m_modesGrid", modeGroup.gameObject.AddComponent<UIGrid>());
        Set(deckBuilder, "m_challengeContainer", TableContainer(deckBuilder.gameObject, "ChallengeContainer", a_root.transform.Find("TablePrefabs/CardContainerLayout").GetComponent<CardContainerLayout>()));

        GameState_ChallengeMap state = a_states.GetComponent<GameState_ChallengeMap>();
        Set(state, "m_challengeMapMenu", challengeMapMenu);
        Set(state, "m_unlockMenu", unlockMenu);
        Set(state, "m_challengeMapMenuUI", challengeMapMenuUI);
        Set(state, "m_challengeNav", challengeNav);
        Set(state, "m_music", a_music);
    }

    private static UIChallengeNavDisplay ChallengeNavDisplay(GameObject a_parent, string a_name)
    {
        UIChallengeNavDisplay display = Child<UIChallengeNavDisplay>(a_parent, a_name);
        Set(display, "m_title", Label(display.gameObject, "Title"));
        Set(display, "m_icon", Child<UISprite>(display.gameObject, "Icon"));
        Set(display, "m_silverBorder", Child<UISprite>(display.gameObject, "SilverBorder"));
        Set(display, "m_goldBorder", Child<UISprite>(display.gameObject, "GoldBorder"));
        Set(display, "m_transition", display.gameObject.AddComponent<Transition>());
        return display;
    }

    /// <summary>
    /// A music set of one clip; the clip is only read for its name and length.
    /// </summary>
    private static SoundSet Music(GameObject a_parent, string a_name)
    {
        SoundSet music = Child<SoundSet>(a_parent, a_name);
        music.Clips = new[] { new AudioClip { name = a_name, length = 120f } };
        return music;
    }
}
