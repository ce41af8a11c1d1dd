// The first scene's inventory: the screen the map's inventory button opens, its states, its equipment and modifier
// slots, the enemy row and the zoom it shows cards in, and the navigation bar and card panels it uses, with the
// references the scene would set.
using Fentera;
using UnityEngine;

public static partial class FirstScene
{
    private static void CreateInventory(GameObject a_root, GameObject a_states)
    {
        GameObject table = a_root.transform.Find("CardTable").gameObject;
        GameObject ui = a_root.transform.Find("UI").gameObject;
        CardContainerLayout layoutPrefab = a_root.transform.Find("TablePrefabs/CardContainerLayout").GetComponent<CardContainerLayout>();

        GameObject prefabs = PrefabHolder(a_root, "InventoryPrefabs");
        // The layout a slot's cards are spread into while the slot is chosen, browsed a page at a time.
        AltCardBrowserLayout expandedLayoutPrefab = Child<AltCardBrowserLayout>(prefabs, "ExpandedSlotLayout");
        Set(expandedLayoutPrefab, "m_cardSpacing", new Vector3(12f, 0f, 0f));
        // The equipped marker and fame requirement shown over an expanded slot's cards.
        InventoryCardSummary summaryPrefab = Child<InventoryCardSummary>(prefabs, "InventoryCardSummary");
        Set(summaryPrefab, "m_EquippedContainer", Child<Transform>(summaryPrefab.gameObject, "Equipped").gameObject);
        Set(summaryPrefab, "m_FameRequirementContainer", Child<Transform>(summaryPrefab.gameObject, "FameRequirement").gameObject);
        Set(summaryPrefab, "m_FameLabel", Label(summaryPrefab.gameObject, "Fame"));
        Set(summaryPrefab, "m_FameText", new StringLink());

        UIInventory inventory = Child<UIInventory>(ui, "Inventory");
        GameObject inventoryObject = inventory.gameObject;
        UISelectableGroup inventoryGroup = inventoryObject.AddComponent<UISelectableGroup>();
        Set(inventory, "m_selectableGroup", inventoryGroup);
        Set(inventory, "m_menu", Child<Menu>(inventoryObject, "InventoryMenu"));
        Set(inventory, "m_browserUITransition", Child<Transition>(inventoryObject, "BrowserUI"));
        Set(inventory, "m_browserLeftButton", InventoryBrowserButton(inventoryObject, "BrowserLeft"));
        Set(inventory, "m_browserRightButton", InventoryBrowserButton(inventoryObject, "BrowserRight"));
        Set(inventory, "m_InventorySummaryPrefab", summaryPrefab);
        Set(inventory, "m_InventorySummaryContainer", Child<Transform>(inventoryObject, "Summaries"));

        // The slots, a column of containers; they sit at the top when enemies are shown below them.
        UISelectableGroup slotGroup = Child<UISelectableGroup>(inventoryObject, "Slots");
        Set(inventory, "m_slotSelectableGroup", slotGroup);
        Set(inventory, "m_slotsTransform", slotGroup.transform);
        Set(inventory, "m_slotsPositionTop", Child<Transform>(inventoryObject, "SlotsPositionTop"));
        Set(inventory, "m_slotsPositionCentre", Child<Transform>(inventoryObject, "SlotsPositionCentre"));
        string[] slots = { "m_weaponSlot", "m_shieldSlot", "m_artifactSlot", "m_armourSlot", "m_helmSlot", "m_ringSlot", "m_modifierSlot" };
        for (int i = 0; i < slots.Length; ++i)
        {
            UIInventorySlot slot = InventorySlot(slotGroup.gameObject, slots[i].Substring(2), layoutPrefab, expandedLayoutPrefab);
            // A column of slots; a slot pushed back while another is chosen moves away from the camera.
            slot.transform.localPosition = new Vector3(0f, -16f * i, 0f);
            TweenPosition pushBack = slot.GetComponent<TweenPosition>();
            pushBack.from = slot.transform.localPosition;
            pushBack.to = slot.transform.localPosition + new Vector3(0f, 0f, 10f);
            Set(inventory, slots[i], slot);
        }
        // The screen opens on the first slot, the weapon's, when it holds a card.
        Set(inventoryGroup, "m_defaultSelectable", slotGroup.transform.Find("weaponSlot/Container").GetComponent<UISelectable>());
        Set(inventory, "m_enemyContainer", GroupContainer(inventoryObject, "Enemies", layoutPrefab));
        Set(inventory, "m_zoomContainer", GroupContainer(inventoryObject, "Zoom", layoutPrefab));

        // The inventory's selection is its own, over the map's, which it leaves as it was.
        foreach (UISelectableGroup group in inventoryObject.GetComponentsInChildren<UISelectableGroup>(true))
        {
            group.SelectionCategory = SelectionCategory.Inventory;
        }

        // The states, on the state machine's object.
        UIInventoryStateMachine stateMachine = Child<UIInventoryStateMachine>(inventoryObject, "States");
        GameObject states = stateMachine.gameObject;
        Set(states.AddComponent<UIInventoryState_Closed>(), "m_inventoryButtonText", new StringLink());
        states.AddComponent<UIInventoryState_In>();
        UIInventoryState_Category category = states.AddComponent<UIInventoryState_Category>();
        Set(category, "m_inspectButtonText", new StringLink());
        Set(category, "m_basicCardTraitSummary", TraitSummary(inventoryObject, "BasicTraitSummary"));
        Set(category, "m_equipmentCardTraitSummary", TraitSummary(inventoryObject, "EquipmentTraitSummary"));
        UIInventoryState_SelectEquipment selectEquipment = states.AddComponent<UIInventoryState_SelectEquipment>();
        Set(selectEquipment, "m_inspectButtonText", new StringLink());
        Set(selectEquipment, "m_traitSummary", TraitSummary(inventoryObject, "SelectTraitSummary"));
        PanelAlphaTween summaryTween = Child<PanelAlphaTween>(inventoryObject, "SummaryPanel");
        Set(summaryTween, "m_panel", summaryTween.gameObject.AddComponent<UIPanel>());
        Set(selectEquipment, "m_inventorySummaryTween", summaryTween);
        UIInventoryState_SelectModifier selectModifier = states.AddComponent<UIInventoryState_SelectModifier>();
        Set(selectModifier, "m_inspectButtonText", new StringLink());
        Set(selectModifier, "m_traitSummary", TraitSummary(inventoryObject, "ModifierTraitSummary"));
        states.AddComponent<UIInventoryState_InspectEquipment>();
        states.AddComponent<UIInventoryState_InspectModifier>();
        states.AddComponent<UIInventoryState_InspectEnemy>();
        states.AddComponent<UIInventoryState_Out>();
        Set(inventory, "m_stateMachine", stateMachine);

        // The card events that the listeners of equipment and modifier cards answer as the cards are equipped and
        // unequipped, found by the event manager among the Game object's children (one of each kind: the scene's card
        // events hold them all); they run without presenting the cards (the config's place and layout are for
        // presented ones).
        var events = new GameObject("EquipEvents");
        events.transform.SetParent(a_root.transform, false);
        CardEventConfig eventConfig = events.AddComponent<CardEventConfig>();
        eventConfig.Node = Child<Transform>(table, "EquipEventNode");
        eventConfig.Layout = layoutPrefab;
        eventConfig.Silent = true;
        EquipEvent<CardEventOnEquipmentCardEquipped>(a_root, events, eventConfig);
        EquipEvent<CardEventOnEquipmentCardUnequipped>(a_root, events, eventConfig);
        EquipEvent<CardEventOnModifierCardEquipped>(a_root, events, eventConfig);
        EquipEvent<CardEventOnModifierCardUnequipped>(a_root, events, eventConfig);

        // The menu a card the player is given (a modifier, a companion, equipment) is taken in.
        Set(a_root.GetComponent<MenuManager>(), "m_activationMenu", Child<Menu>(ui, "ActivationMenu"));

        // The inventory's navigation bar, and the panel that tells about the card equipped beside an examined one.
        UI2D ui2d = table.GetComponentInChildren<UI2D>(true);
        SelectionNavBar navBar = Child<SelectionNavBar>(ui2d.gameObject, "InventoryNavBar");
        Set(navBar, "m_title", Label(navBar.gameObject, "Title"));
        Set(navBar, "m_transition", navBar.gameObject.AddComponent<Transition>());
        Set(navBar, "m_controllerSelectionControlSet", NavBarControls(navBar.gameObject, "ControllerControls"));
        Set(navBar, "m_kmSelectionControlSet", NavBarControls(navBar.gameObject, "KeyboardMouseControls"));
        Set(ui2d, "m_inventoryNavBar", navBar);
        // The 2D UI's camera, which the summaries over the slots' cards are placed with.
        if (ui2d.UICamera == null)
        {
            Set(ui2d, "m_uiCamera", Child<Camera>(ui2d.gameObject, "UICamera").gameObject.AddComponent<UICamera>());
        }
        CardInfoPanel oldInfoPanel = Child<CardInfoPanel>(ui2d.gameObject, "OldCardInfoPanel");
        Set(oldInfoPanel, "m_transition", oldInfoPanel.gameObject.AddComponent<Transition>());
        Set(ui2d, "m_oldCardInfoPanel", oldInfoPanel);
        // Both panels style a card by its type from their list of styles, none here.
        Set(oldInfoPanel, "m_infoStyles", new CardInfoPanel.CardInfoStyle[0]);
        Set(ui2d.NewCardInfoPanel, "m_infoStyles", new CardInfoPanel.CardInfoStyle[0]);
    }

    /// <summary>
    /// A slot: its container, selectable in the slot column, whose cards are selectable in its own group while the
    /// slot is chosen and spread out by its browser; the tween that pushes it back while another slot is chosen.
    /// </summary>
    private static UIInventorySlot InventorySlot(GameObject a_parent, string a_name, CardContainerLayout a_layout, AltCardBrowserLayout a_expandedLayout)
    {
        UIInventorySlot slot = Child<UIInventorySlot>(a_parent, a_name);
        CardContainer container = GroupContainer(slot.gameObject, "Container", a_layout);
        container.gameObject.AddComponent<UISelectable>();
        container.gameObject.AddComponent<BoxCollider>();
        AltCardBrowser browser = container.gameObject.AddComponent<AltCardBrowser>();
        Set(browser, "m_container", container);
        Set(slot, "m_container", container);
        Set(slot, "m_browser", browser);
        Set(slot, "m_expandedLayoutPrefab", a_expandedLayout);
        Set(slot, "m_positionTween", slot.gameObject.AddComponent<TweenPosition>());
        Set(slot, "m_transition", slot.gameObject.AddComponent<Transition>());
        return slot;
    }

    /// <summary>
    /// The scene's card event of kind T, made here if no other part of the scene has made it, run with a_config.
    /// </summary>
    private static void EquipEvent<T>(GameObject a_root, GameObject a_events, CardEventConfig a_config) where T : CardEvent
    {
        T cardEvent = a_root.GetComponentInChildren<T>(true);
        if (cardEvent == null)
        {
            cardEvent = a_events.AddComponent<T>();
        }
        Set(cardEvent, "m_config", a_config);
    }

    private static UIInventoryBrowserButton InventoryBrowserButton(GameObject a_parent, string a_name)
    {
        UISelectable selectable = Child<UISelectable>(a_parent, a_name);
        selectable.gameObject.AddComponent<Transition>();
        selectable.gameObject.AddComponent<BoxCollider>();
        UIInventoryBrowserButton button = selectable.gameObject.AddComponent<UIInventoryBrowserButton>();
        Set(button, "m_label", Label(button.gameObject, "Counter"));
        return button;
    }

    private static HoverCardTraitSummary TraitSummary(GameObject a_parent, string a_name)
    {
        WorldToScreenAnchor anchor = Child<WorldToScreenAnchor>(a_parent, a_name);
        HoverCardTraitSummary summary = anchor.gameObject.AddComponent<HoverCardTraitSummary>();
        Set(summary, "m_hoverTransitions", new Transition[0]);
        Set(summary, "m_iconGrid", Child<UIGrid>(summary.gameObject, "Icons"));
        Set(summary, "m_iconBackground", Child<UISprite>(summary.gameObject, "IconBackground"));
        Set(summary, "m_textGrid", Child<UIGrid>(summary.gameObject, "Text"));
        Set(summary, "m_transition", summary.gameObject.AddComponent<Transition>());
        return summary;
    }
}
