// The first scene's menus: the UI manager, the menu input, the dialogue root and the save slot screen that
// GameState_Profile and the start screen's load game show, with the references the scene would set.
using UnityEngine;

public static partial class FirstScene
{
    /// <summary>
    /// Builds the menu objects under a_root and wires them to the MenuManager on a_root and the
    /// GameState_Profile on a_states, so both objects must already carry those components before
    /// this runs. One confirm dialogue is built and shared by the save slot selector's delete and
    /// mod prompts.
    /// </summary>
    private static void CreateMenus(GameObject a_root, GameObject a_states)
    {
        // Prefabs sit under an inactive holder: they never wake themselves, their clones do.
        GameObject prefabs = PrefabHolder(a_root, "Prefabs");

        var ui = new GameObject("UI");
        // Passing false keeps the local transform rather than the world one, so UI takes its
        // parent's space; every SetParent in these files does the same.
        ui.transform.SetParent(a_root.transform, false);

        UIManager uiManager = ui.AddComponent<UIManager>();
        // The effect set is the EffectSet on the UI object's child named UIEffects, not a
        // component on UI itself.
        Set(uiManager, "m_uiEffects", Child<EffectSet>(ui, "UIEffects"));
        ui.AddComponent<UIInputManager>();

        var dialogueRoot = new GameObject("Dialogues");
        dialogueRoot.transform.SetParent(ui.transform, false);
        // The dialogue root sits under UI, and the MenuManager on a_root holds its transform as
        // the parent for dialogues.
        Set(a_root.GetComponent<MenuManager>(), "m_dialogueRoot", dialogueRoot.transform);

        // Two OptionData entries, one for each option the confirm dialogue offers; the same prefab
        // later serves both selector prompts.
        Dialogue confirmDialogue = CreateDialoguePrefab(prefabs, "ConfirmDialogue", 2);
        // Zero options gives an empty option array, not a null one.
        Set(a_states.GetComponent<GameState_Profile>(), "m_profileUpdateDialoguePrefab", CreateDialoguePrefab(prefabs, "ProfileUpdateDialogue", 0));

        // The save slot screen: a menu with one container a slot.
        var saveSlots = new GameObject("SaveSlots");
        saveSlots.transform.SetParent(ui.transform, false);
        // The Menu and the selector share the SaveSlots object.
        saveSlots.AddComponent<Menu>();
        UISaveSlotSelector selector = saveSlots.AddComponent<UISaveSlotSelector>();
        // One container per profile slot: with ProfileUtils.MaxSlots of 3 the loop builds Slot0,
        // Slot1 and Slot2, in index order.
        var containers = new UISaveSlotContainer[ProfileUtils.MaxSlots];
        for (int i = 0; i < containers.Length; ++i)
        {
            containers[i] = CreateSaveSlotContainer(saveSlots, "Slot" + i);
        }
        // The array is handed over only after every slot is built, so it holds no null entries.
        Set(selector, "m_slotContainers", containers);
        Set(selector, "m_deleteDialoguePrefab", confirmDialogue);
        Set(selector, "m_modDialoguePrefab", confirmDialogue);
    }

    /// <summary>
    /// Builds one slot row under a_parent: the container and its selectable group sit on the slot
    /// object, and the buttons, labels and icons are its named children.
    /// </summary>
    private static UISaveSlotContainer CreateSaveSlotContainer(GameObject a_parent, string a_name)
    {
        var slot = new GameObject(a_name);
        slot.transform.SetParent(a_parent.transform, false);
        UISaveSlotContainer container = slot.AddComponent<UISaveSlotContainer>();
        UISelectableGroup group = slot.AddComponent<UISelectableGroup>();
        Set(container, "m_selectableGroup", group);
        // The Load child is the slot's main selectable; the two delete buttons are separate
        // children.
        Set(container, "m_selectable", Child<UISelectable>(slot, "Load"));
        Set(container, "m_deleteButtonSelectable_Standalone", Child<UISelectable>(slot, "Delete"));
        Set(container, "m_deleteButtonSelectable_Other", Child<UISelectable>(slot, "DeleteOther"));
        UISelectable mod = Child<UISelectable>(slot, "Mod");
        // Only the mod button gets a UIButtonColor as well as its selectable.
        mod.gameObject.AddComponent<UIButtonColor>();
        Set(container, "m_modButtonSelectable", mod);
        // Each label goes through Label, so it also carries a UILocalize.
        Set(container, "m_SlotNameLabel", Label(slot, "SlotName"));
        Set(container, "m_SlotDateLabel", Label(slot, "SlotDate"));
        Set(container, "m_SubheadingLabel", Label(slot, "Subheading"));
        Set(container, "m_PercentLabel", Label(slot, "Percent"));
        var highlight = new GameObject("Highlight");
        highlight.transform.SetParent(slot.transform, false);
        // The highlight starts inactive, and the container is given the GameObject itself rather
        // than a component on it.
        highlight.SetActive(false);
        Set(container, "m_HighlightSprite", highlight);
        Set(container, "m_ChallengeSpriteIcon", Child<UISprite>(slot, "ChallengeIcon"));
        Set(container, "m_ModPing", Child<UIPanel>(slot, "ModPing"));
        return container;
    }

    /// <summary>
    /// A dialogue prefab with a_options option buttons; its visible part is a prefab of its own.
    /// </summary>
    private static Dialogue CreateDialoguePrefab(GameObject a_prefabs, string a_name, int a_options)
    {
        // The UI half is named after the dialogue with a UI suffix, so "ConfirmDialogue" gives
        // "ConfirmDialogueUI"; it and the Dialogue below are siblings under a_prefabs.
        var uiObject = new GameObject(a_name + "UI");
        uiObject.transform.SetParent(a_prefabs.transform, false);
        UIDialogue uiDialogue = uiObject.AddComponent<UIDialogue>();
        Set(uiDialogue, "m_textLabel", Label(uiObject, "Text"));
        // A dialogue's selection is its own, over the screens under it.
        UISelectableGroup dialogueGroup = uiObject.AddComponent<UISelectableGroup>();
        dialogueGroup.SelectionCategory = SelectionCategory.Dialogue;
        Set(uiDialogue, "m_selectableGroup", dialogueGroup);
        Set(uiDialogue, "m_buttonGrid", Child<UIGrid>(uiObject, "Buttons"));
        // The button prefab is a child of the prefab holder, not of the dialogue UI, so
        // "ConfirmDialogue" gives "ConfirmDialogueButton" beside the other prefabs.
        UISelectable button = Child<UISelectable>(a_prefabs, a_name + "Button");
        // Called only to give the button a localized Label child; the returned label is not kept.
        Label(button.gameObject, "Label");
        Set(uiDialogue, "m_buttonPrefab", button);

        var dialogueObject = new GameObject(a_name);
        dialogueObject.transform.SetParent(a_prefabs.transform, false);
        Dialogue dialogue = dialogueObject.AddComponent<Dialogue>();
        // The Dialogue priority puts this entry on the MenuManager's stack at dialogue level.
        Set(dialogue, "m_priority", MenuManager.StackPriority.Dialogue);
        Set(dialogue, "m_uiPrefab", uiDialogue);
        var options = new Dialogue.OptionData[a_options];
        // Each option gets its own new OptionData, so no entry is null and none are shared.
        for (int i = 0; i < options.Length; ++i)
        {
            options[i] = new Dialogue.OptionData();
        }
        Set(dialogue, "m_optionData", options);
        return dialogue;
    }

    /// <summary>
    /// Every label in both files comes through here: the UILabel child named a_name, with a
    /// UILocalize added to the same object.
    /// </summary>
    private static UILabel Label(GameObject a_parent, string a_name)
    {
        UILabel label = Child<UILabel>(a_parent, a_name);
        label.gameObject.AddComponent<UILocalize>();
        return label;
    }
}
