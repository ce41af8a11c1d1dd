// The first scene's boss battle: the loadout screen a boss challenge opens on the challenge map (its states, its
// weapon, shield, artifact, armour and helm slots), the helper that keeps the loadout, and the menus, cameras and lights
// that GameState_BossBattle_In and _Out switch, with the references the scene would set.
using UnityEngine;

public static partial class FirstScene
{
    private static void CreateBoss(GameObject a_root, GameObject a_states)
    {
        GameObject table = a_root.transform.Find("CardTable").gameObject;
        GameObject ui = a_root.transform.Find("UI").gameObject;
        CardContainerLayout layoutPrefab = a_root.transform.Find("TablePrefabs/CardContainerLayout").GetComponent<CardContainerLayout>();
        MenuManager menuManager = a_root.GetComponent<MenuManager>();

        // The helper that keeps the card chosen for each slot and saves them with the challenge.
        BossBattleHelper helper = Child<BossBattleHelper>(a_root, "BossBattleHelper");

        GameObject prefabs = PrefabHolder(a_root, "BossPrefabs");
        AltCardBrowserLayout expandedLayoutPrefab = Child<AltCardBrowserLayout>(prefabs, "ExpandedSlotLayout");
        Set(expandedLayoutPrefab, "m_cardSpacing", new Vector3(12f, 0f, 0f));
        InventoryCardSummary summaryPrefab = Child<InventoryCardSummary>(prefabs, "InventoryCardSummary");
        Set(summaryPrefab, "m_EquippedContainer", Child<Transform>(summaryPrefab.gameObject, "Equipped").gameObject);
        Set(summaryPrefab, "m_FameRequirementContainer", Child<Transform>(summaryPrefab.gameObject, "FameRequirement").gameObject);
        Set(summaryPrefab, "m_FameLabel", Label(summaryPrefab.gameObject, "Fame"));
        Set(summaryPrefab, "m_FameText", new StringLink());

        UIBossLoadout loadout = Child<UIBossLoadout>(ui, "BossLoadout");
        GameObject loadoutObject = loadout.gameObject;
        UISelectableGroup loadoutGroup = loadoutObject.AddComponent<UISelectableGroup>();
        Set(loadout, "m_selectableGroup", loadoutGroup);
        Menu loadoutMenu = Child<Menu>(loadoutObject, "BossLoadoutMenu");
        Set(loadout, "m_menu", loadoutMenu);
        Set(menuManager, "m_bossBattleLoadoutMenu", loadoutMenu);
        Set(loadout, "m_inspectMenu", Child<Menu>(loadoutObject, "InspectMenu"));
        Set(loadout, "m_browserUITransition", Child<Transition>(loadoutObject, "BrowserUI"));
        Set(loadout, "m_browserLeftButton", InventoryBrowserButton(loadoutObject, "BrowserLeft"));
        Set(loadout, "m_browserRightButton", InventoryBrowserButton(loadoutObject, "BrowserRight"));
        Set(loadout, "m_InventorySummaryPrefab", summaryPrefab);
        Set(loadout, "m_InventorySummaryContainer", Child<Transform>(loadoutObject, "Summaries"));
        Set(loadout, "m_cardPoolContainer", TableContainer(table, "BossCardPool", layoutPrefab));

        // The slots, a column of containers, in the order the loadout lists them.
        UISelectableGroup slotGroup = Child<UISelectableGroup>(loadoutObject, "Slots");
        Set(loadout, "m_slotSelectableGroup", slotGroup);
        Set(loadout, "m_slotsTransform", slotGroup.transform);
        Set(loadout, "m_slotsPositionTop", Child<Transform>(loadoutObject, "SlotsPositionTop"));
        Set(loadout, "m_slotsPositionCentre", Child<Transform>(loadoutObject, "SlotsPositionCentre"));
        string[] slots = { "m_2HWeaponSlot", "m_1HWeaponSlot", "m_shieldSlot", "m_DWWeaponSlot", "m_artifactSlot", "m_armourSlot", "m_helmSlot" };
        for (int i = 0; i < slots.Length; ++i)
        {
            UIInventorySlot slot = InventorySlot(slotGroup.gameObject, slots[i].Substring(2), layoutPrefab, expandedLayoutPrefab);
            slot.transform.localPosition = new Vector3(0f, -16f * i, 0f);
            TweenPosition pushBack = slot.GetComponent<TweenPosition>();
            pushBack.from = slot.transform.localPosition;
            pushBack.to = slot.transform.localPosition + new Vector3(0f, 0f, 10f);
            Set(loadout, slots[i], slot);
        }

        // The states, on the state machine's object.
        UIBossLoadoutStateMachine stateMachine = Child<UIBossLoadoutStateMachine>(loadoutObject, "States");
        GameObject states = stateMachine.gameObject;
        Set(states.AddComponent<UIBossLoadoutState_Closed>(), "m_inventoryButtonText", new StringLink());
        states.AddComponent<UIBossLoadoutState_In>();
        UIBossLoadoutState_Category category = states.AddComponent<UIBossLoadoutState_Category>();
        Set(category, "m_startButtonText", new StringLink());
        Set(category, "m_inspectButtonText", new StringLink());
        Set(category, "m_basicCardTraitSummary", TraitSummary(loadoutObject, "BasicTraitSummary"));
        Set(category, "m_equipmentCardTraitSummary", TraitSummary(loadoutObject, "EquipmentTraitSummary"));
        UIBossLoadoutState_SelectEquipment selectEquipment = states.AddComponent<UIBossLoadoutState_SelectEquipment>();
        Set(selectEquipment, "m_inspectButtonText", new StringLink());
        Set(selectEquipment, "m_traitSummary", TraitSummary(loadoutObject, "SelectTraitSummary"));
        PanelAlphaTween summaryTween = Child<PanelAlphaTween>(loadoutObject, "SummaryPanel");
        Set(summaryTween, "m_panel", summaryTween.gameObject.AddComponent<UIPanel>());
        Set(selectEquipment, "m_inventorySummaryTween", summaryTween);
        states.AddComponent<UIBossLoadoutState_Out>();
        Set(loadout, "m_stateMachine", stateMachine);

        // The card table's 3D UI camera, faded to black as the battle loads and back as the table returns, and the
        // combat's, which takes its place during the battle.
        Camera cardTableCamera = Child<Camera>(table, "CardTable3DUICamera");
        cardTableCamera.gameObject.AddComponent<CameraFade>();
        AudioListener cardTableListener = cardTableCamera.gameObject.AddComponent<AudioListener>();
        Camera combatCamera = Child<Camera>(table, "Combat3DUICamera");
        combatCamera.gameObject.SetActive(false);

        // The boss battle's level, loaded from its bundle beside the card table.
        Scene bossBattleScene = ScriptableObject.CreateInstance<Scene>();
        bossBattleScene.name = "BossBattleScene";
        Set(bossBattleScene, "m_sceneReference", "levels:Boss_TestArena.unity");

        // The table's lights, the default ones on over the cards and the action ones during a battle; the lighting
        // preset the caravan's scene turns off; the dealer, who idles again as the table comes back.
        UI3D ui3d = table.GetComponentInChildren<UI3D>(true);
        if (ui3d.DefaultLights == null)
        {
            Set(ui3d, "m_defaultLights", Child<LightGroup>(ui3d.gameObject, "DefaultLights"));
        }
        if (ui3d.ActionLights == null)
        {
            LightGroup actionLights = Child<LightGroup>(ui3d.gameObject, "ActionLights");
            actionLights.gameObject.SetActive(false);
            Set(ui3d, "m_actionLights", actionLights);
        }
        if (a_root.GetComponentInChildren<LightingManager>(true) == null)
        {
            LightingManager lightingManager = Child<LightingManager>(table, "LightingManager");
            Set(lightingManager, "m_presetCaravanOff", Child<LightingPreset>(lightingManager.gameObject, "CaravanOff"));
        }
        if (a_root.GetComponentInChildren<Dealer>(true) == null)
        {
            Child<Dealer>(table, "Dealer");
        }

        GameState_BossBattle_In battleIn = a_states.GetComponent<GameState_BossBattle_In>();
        Set(battleIn, "m_bossBattleScene", bossBattleScene);
        Set(battleIn, "m_bossMenu", Child<Menu>(ui, "BossMenu"));
        Set(battleIn, "m_playMenu", Child<Menu>(ui, "BossPlayMenu"));
        Set(battleIn, "m_bossBattleHelper", helper);
        Set(battleIn, "m_cardTableAudioListener", cardTableListener);
        Set(battleIn, "m_cardTable3DUICamera", cardTableCamera);
        Set(battleIn, "m_combat3DUICamera", combatCamera);
        Set(battleIn, "m_loadingIconTransition", Child<Transition>(ui, "LoadingIcon"));

        GameState_BossBattle_Out battleOut = a_states.GetComponent<GameState_BossBattle_Out>();
        Set(battleOut, "m_defaultMenu", Child<Menu>(ui, "BossOutMenu"));
        Set(battleOut, "m_deathWoundsMenu", Child<Menu>(ui, "BossDeathWoundsMenu"));
        Set(battleOut, "m_deathForfeitMenu", Child<Menu>(ui, "BossDeathForfeitMenu"));
        Set(battleOut, "m_blackBackgroundTransition", Child<Transition>(ui, "BossBlackBackground"));
        Set(battleOut, "m_bleedTransition", Child<Transition>(ui, "BossBleed"));
        Set(battleOut, "m_cardTableAudioListener", cardTableListener);
        Set(battleOut, "m_cardTable3DUICamera", cardTableCamera);
        Set(battleOut, "m_combat3DUICamera", combatCamera);
    }
}
