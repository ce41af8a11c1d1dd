// The first scene's card table: the containers, hands and managers that a run in progress is dealt onto, with the
// references the scene would set.
using UnityEngine;

public static partial class FirstScene
{
    /// <summary>
    /// Builds the card table under a_root and wires it into the CardManager, DeckManager and
    /// MenuManager found on a_root, so those components must already be there. The table prefabs
    /// are made first, because the map slot and the player counter refer to them.
    /// </summary>
    private static void CreateTable(GameObject a_root, GameObject a_states)
    {
        // The prefabs the table's objects point at: kept under an inactive object, so they never wake, and cloned
        // by Instantiate as the scene's prefab references would be.
        GameObject prefabs = PrefabHolder(a_root, "TablePrefabs");
        // One layout prefab is shared by every card container on the table and by the map slot
        // prefab.
        CardContainerLayout layoutPrefab = Child<CardContainerLayout>(prefabs, "CardContainerLayout");

        // A map slot: a container that holds the slot's cards, sized by the card template it shows.
        CardTemplate slotTemplatePrefab = Child<CardTemplate>(prefabs, "SlotCardTemplate");
        slotTemplatePrefab.gameObject.AddComponent<BoxCollider>().size = new Vector3(10f, 0.1f, 14f);
        UISelectable slotPrefab = Child<UISelectable>(prefabs, "MapLayoutSlot");
        // MapLayoutSlot, its SimplePathNode and the selectable all share the slot prefab's object.
        MapLayoutSlot mapLayoutSlot = slotPrefab.gameObject.AddComponent<MapLayoutSlot>();
        Set(mapLayoutSlot, "m_layoutPrefab", layoutPrefab);
        Set(mapLayoutSlot, "m_cardTemplatePrefab", slotTemplatePrefab);
        Set(mapLayoutSlot, "m_simplePathNode", slotPrefab.gameObject.AddComponent<SimplePathNode>());

        // The player's counter on the map.
        Model counterModel = Child<Model>(prefabs, "PlayerCounter");
        // The counter, its effect set and its model all share one object, and the three weapon
        // models are children of it.
        PlayerCounter counterPrefab = counterModel.gameObject.AddComponent<PlayerCounter>();
        Set(counterPrefab, "m_model", counterModel);
        Set(counterPrefab, "m_effectSet", counterModel.gameObject.AddComponent<EffectSet>());
        // These fields take the child GameObjects, so each Transform found by Child is turned into
        // its gameObject.
        Set(counterPrefab, "m_swordShieldModel", Child<Transform>(counterModel.gameObject, "SwordShield").gameObject);
        Set(counterPrefab, "m_twoHandedModel", Child<Transform>(counterModel.gameObject, "TwoHanded").gameObject);
        Set(counterPrefab, "m_dualWieldModel", Child<Transform>(counterModel.gameObject, "DualWield").gameObject);

        var table = new GameObject("CardTable");
        table.transform.SetParent(a_root.transform, false);
        // The pool, blackboard and stats components all sit on the CardTable object itself.
        table.AddComponent<PoolManager>();
        table.AddComponent<GlobalBlackboardManager>();
        table.AddComponent<ChallengeStats>();
        table.AddComponent<CombatStats>();
        // The default template is given by name on the CardManager that a_root carries.
        a_root.GetComponent<CardManager>().Templates.DefaultTemplate = "cardtemplates:CardTemplate";

        DeckManager deckManager = a_root.GetComponent<DeckManager>();
        // Each field name also names its child object: Substring(2) drops the m_ prefix, so
        // "m_startingDeck" sets the field m_startingDeck to a container named "startingDeck". A
        // new entry in the list needs both a DeckManager field with that name and the m_ prefix.
        foreach (string deck in new[]
        {
            "m_startingDeck", "m_encounterDeck", "m_monsterDeck", "m_companionDeck", "m_equipmentDeck", "m_gainDeck",
            "m_blessingDeck", "m_curseDeck", "m_painDeck", "m_trialDeck", "m_campfireDeck", "m_dealerDeck",
            "m_encounterDiscardDeck", "m_monsterDiscardDeck", "m_equipmentDiscardDeck", "m_supplyDiscardDeck",
            "m_blessingDiscardDeck", "m_curseDiscardDeck", "m_painDiscardDeck", "m_genericDiscardDeck", "m_banishDeck",
            "m_encounterStockpile", "m_encounterStockpileDiscard", "m_equipmentStockpile", "m_equipmentStockpileDiscard",
            "m_inventoryContainer", "m_reserveDeck", "m_playerChallengeHand", "m_playerTrialDeck",
            "m_playerOutOfActionContainer", "m_displayContainer", "m_encounterContainer", "m_enemyContainer",
            "m_friendlyContainer", "m_combatIntroContainer", "m_wheelSpinContainer", "m_tableChallengeContainer",
            "m_mapShuffleContainer", "m_offscreenContainer", "m_offscreenHandContainer",
        })
        {
            // Every container is a direct child of the table and gets the shared layout prefab.
            Set(deckManager, deck, TableContainer(table, deck.Substring(2), layoutPrefab));
        }

        StatHand statHand = TableHand<StatHand>(table, "StatHand", layoutPrefab);
        // An empty array, not null, for the stat hand's card prefabs.
        Set(statHand, "m_statCardPrefabs", new StatCard[0]);
        Set(deckManager, "m_statHand", statHand);
        // Both hands go through TableHand, which also builds their visible and hidden containers.
        Set(deckManager, "m_playerCompanionHand", TableHand<CompanionHand>(table, "CompanionHand", layoutPrefab));

        // The dungeon map: its layout is built from the run's map data, under the layout location.
        UISelectableGroup mapGroup = Child<UISelectableGroup>(table, "Map");
        // The Map component goes on the same object as the map's selectable group.
        GameObject mapObject = mapGroup.gameObject;
        Map map = mapObject.AddComponent<Map>();
        // The per-gender counter list is left empty, and the single counter prefab built above is
        // given separately.
        Set(map, "m_playerCounterPrefabs", new PlayerCounter.GenderCounterPrefab[0]);
        Set(map, "m_playerCounterPrefab", counterPrefab);
        Set(map, "m_pathfinder", mapObject.AddComponent<SimplePathFinder>());
        Set(map, "m_layoutLocation", Child<Transform>(mapObject, "LayoutLocation"));
        Set(map, "m_playerCounterStartPos", Child<Transform>(mapObject, "PlayerCounterStartPos"));
        // The slot prefab is passed as its MapLayoutSlot component, which carries the layout and
        // template prefabs set earlier.
        Set(map, "m_mapLayoutSlotPrefab", mapLayoutSlot);
        foreach (string text in new[] { "m_mapButtonText", "m_mapButtonBackText", "m_campfireText" })
        {
            // Each of the three texts gets its own new StringLink, so none are shared.
            Set(map, text, new StringLink());
        }

        // The card table's manager, which hands the map back to the player.
        CardTableManager cardTableManager = Child<CardTableManager>(table, "CardTableManager");
        Set(cardTableManager, "m_map", map);
        // The map menu is a Menu child of the table, registered on the MenuManager that a_root
        // carries.
        Set(a_root.GetComponent<MenuManager>(), "m_mapMenu", Child<Menu>(table, "MapMenu"));

        // The 3D UI and the camera that moves between the table's views.
        UI3D ui3d = Child<UI3D>(table, "UI3D");
        // The UICamera is added to the object that holds the UICamera child's Camera.
        Set(ui3d, "m_uiCamera", Child<Camera>(ui3d.gameObject, "UICamera").gameObject.AddComponent<UICamera>());
        TransitionCounter blackFade = Child<TransitionCounter>(ui3d.gameObject, "BlackFade");
        // The fade's Transition sits on the fade's own object.
        Set(blackFade, "m_transition", blackFade.gameObject.AddComponent<Transition>());
        Set(ui3d, "m_blackFade", blackFade);
        CardCamera cardCamera = Child<CardCamera>(table, "CardCamera");
        // Both views are FixedCamera children of the card camera, each with its own Camera child.
        Set(cardCamera, "m_startCamera", TableCamera(cardCamera.gameObject, "StartCamera"));
        Set(cardCamera, "m_mapCamera", TableCamera(cardCamera.gameObject, "MapCamera"));

        // The 2D UI's navigation bar, where the map puts its buttons.
        UI2D ui2d = Child<UI2D>(table, "UI2D");
        SelectionNavBar primaryNavBar = Child<SelectionNavBar>(ui2d.gameObject, "PrimaryNavBar");
        Set(primaryNavBar, "m_title", Label(primaryNavBar.gameObject, "Title"));
        Set(primaryNavBar, "m_transition", primaryNavBar.gameObject.AddComponent<Transition>());
        // The controller and keyboard-and-mouse control sets are built alike by NavBarControls;
        // only their object names differ.
        Set(primaryNavBar, "m_controllerSelectionControlSet", NavBarControls(primaryNavBar.gameObject, "ControllerControls"));
        Set(primaryNavBar, "m_kmSelectionControlSet", NavBarControls(primaryNavBar.gameObject, "KeyboardMouseControls"));
        Set(ui2d, "m_primaryNavBar", primaryNavBar);

        MusicManager musicManager = Child<MusicManager>(table, "MusicManager");
        // Two channels, Channel0 and Channel1, in that order, each a SoundGroup with a single
        // AudioSource.
        Set(musicManager, "m_channels", new[] { MusicChannel(musicManager.gameObject, "Channel0"), MusicChannel(musicManager.gameObject, "Channel1") });

        // The challenge map the run's challenge set is dealt onto.
        ChallengeMap challengeMap = Child<ChallengeMap>(table, "ChallengeMap");
        // The challenge container is a child of the ChallengeMap object, not of the table.
        Set(challengeMap, "m_challengeCardContainer", TableContainer(challengeMap.gameObject, "ChallengeCardContainer", layoutPrefab));
        Set(challengeMap, "m_selectableGroup", challengeMap.gameObject.AddComponent<UISelectableGroup>());
        Set(challengeMap, "m_unlockSequence", challengeMap.gameObject.AddComponent<ChallengeMapUnlockSequence>());
    }

    /// <summary>
    /// Returns the CardContainer child named a_name with its layout prefab set; every table
    /// container is made this way.
    /// </summary>
    private static CardContainer TableContainer(GameObject a_parent, string a_name, CardContainerLayout a_layoutPrefab)
    {
        CardContainer container = Child<CardContainer>(a_parent, a_name);
        Set(container, "m_layoutPrefab", a_layoutPrefab);
        return container;
    }

    /// <summary>
    /// Builds a hand of type T, a HideableHand, as a child of a_parent, with two containers under
    /// it named Container and HiddenContainer.
    /// </summary>
    private static T TableHand<T>(GameObject a_parent, string a_name, CardContainerLayout a_layoutPrefab) where T : HideableHand
    {
        T hand = Child<T>(a_parent, a_name);
        Set(hand, "m_container", TableContainer(hand.gameObject, "Container", a_layoutPrefab));
        Set(hand, "m_hiddenContainer", TableContainer(hand.gameObject, "HiddenContainer", a_layoutPrefab));
        return hand;
    }

    /// <summary>
    /// A view of the table: the camera it holds is only read for its pose and field of view.
    /// </summary>
    private static FixedCamera TableCamera(GameObject a_parent, string a_name)
    {
        FixedCamera view = Child<FixedCamera>(a_parent, a_name);
        // Each view's camera is its child named Camera.
        Set(view, "m_camera", Child<Camera>(view.gameObject, "Camera"));
        return view;
    }

    private static SoundGroup MusicChannel(GameObject a_parent, string a_name)
    {
        SoundGroup channel = Child<SoundGroup>(a_parent, a_name);
        // A one-element array whose AudioSource sits on the channel's own object.
        Set(channel, "m_instances", new[] { channel.gameObject.AddComponent<AudioSource>() });
        return channel;
    }

    /// <summary>
    /// Builds a control set with five nav bar buttons, each with a localized label.
    /// </summary>
    private static SelectionNavBarControlSet NavBarControls(GameObject a_parent, string a_name)
    {
        SelectionNavBarControlSet controls = Child<SelectionNavBarControlSet>(a_parent, a_name);
        foreach (string button in new[] { "m_confirmButton", "m_cancelButton", "m_f1Button", "m_f2Button", "m_f3Button" })
        {
            // The field name gives the child name again: "m_f1Button" gives a child "f1Button",
            // whose selectable's object also gets the NavBarButton.
            NavBarButton navBarButton = Child<UISelectable>(controls.gameObject, button.Substring(2)).gameObject.AddComponent<NavBarButton>();
            Set(navBarButton, "m_label", Label(navBarButton.gameObject, "Label"));
            // The control set's field takes the NavBarButton, not the selectable.
            Set(controls, button, navBarButton);
        }
        return controls;
    }
}
