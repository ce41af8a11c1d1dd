/*
 * Modal dialogue menu. Show clones a prefab under the dialogue root, and Init builds its UI,
 * pushes it onto the menu manager and takes over UI selection. The Set methods forward text,
 * labels, actions and enabled state to that UI, so they only work after Show. Close releases
 * selection, pops the menu and gives selection back to any dialogue left beneath it.
 */
using System;
using UnityEngine;

public class Dialogue : Menu
{
    [SerializeField]
    private UIDialogue m_uiPrefab = null;
    [SerializeField]
    private StringLink m_text = null;
    [SerializeField]
    private OptionData[] m_optionData = null;

    [Serializable]
    public class OptionData
    {
        [SerializeField]
        public VariableStringComponent Text = null;
    }

    private UIDialogue m_ui;

    public UIDialogue UIPrefab
    {
        get { return m_uiPrefab; }
    }

    public StringLink Text
    {
        get { return m_text; }
    }

    public static Dialogue Show(Dialogue a_prefab)
    {
        Dialogue ret = ObjectUtils.Instantiate(a_prefab, MenuManager.Instance.DialogueRoot, true);
        ret.Init();
        return ret;
    }

    public static bool IsOpen(Dialogue a_dialogue)
    {
        return a_dialogue != null;
    }

    public override void Start()
    {
        base.Start();

        UIManager.Instance.TriggerEffect("dialogue_open");
    }

    private void Init()
    {
        // The UI is built as a child of this dialogue. It must exist before Setup, the menu push
        // and ResumeSelection, because all of them use m_ui.
        m_ui = ObjectUtils.Instantiate(m_uiPrefab, transform, true);

        m_ui.Setup(this, m_text, m_optionData);

        GetLocalTransitions();
        MenuManager.Instance.Push(this);

        // With no option buttons, any select action on the group closes the dialogue, so a
        // text-only dialogue is dismissed by confirming.
        if (m_ui.Buttons.Count == 0)
        {
            m_ui.SelectableGroup.SelectAction = s =>
                {
                    Close();
                };
        }

        ResumeSelection();
    }

    public void SetText(IStringLibraryReader a_text, params object[] a_params)
    {
        m_ui.SetText(a_text, a_params);
    }

    public void SetOptionLabel(int a_optionIndex, IStringLibraryReader a_reader, params object[] a_params)
    {
        m_ui.SetOptionLabel(a_optionIndex, a_reader, a_params);
    }

    public void SetOptionAction(int a_optionIndex, Action a_action)
    {
        m_ui.SetOptionAction(a_optionIndex, this, a_action);
    }

    public void SetOptionEnabled(int a_optionIndex, bool a_enabled)
    {
        m_ui.SetOptionEnabled(a_optionIndex, a_enabled);
    }

    public void Close()
    {
        // Selection is unlocked and cleared before the pop, so the closed dialogue's group no
        // longer holds input.
        UISelection.UnlockHoveredObject(m_ui.SelectableGroup);
        UISelection.UnlockGroup(m_ui.SelectableGroup);
        UISelection.TryClearGroup(m_ui.SelectableGroup);

        MenuManager.Instance.Pop(Priority);

        // If another dialogue is now on top of the dialogue stack, it gets its selection group
        // back and relocks it.
        MenuStack stack = MenuManager.Instance.GetStack(MenuManager.StackPriority.Dialogue);
        if (stack.CurrentMenu() != null && stack.CurrentMenu() is Dialogue)
        {
            Dialogue dialogue = stack.CurrentMenu() as Dialogue;
            dialogue.ResumeSelection();
        }
    }

    public void ResumeSelection()
    {
        UISelection.UnlockHoveredObject(m_ui.SelectableGroup);
        UISelection.UnlockGroup(m_ui.SelectableGroup);

        // The group is locked only when it could be made the current group.
        if (UISelection.TrySetGroup(m_ui.SelectableGroup))
        {
            UISelection.LockGroup(m_ui.SelectableGroup);
        }

        // For dialogues without buttons, the default selectable is hovered if there is one, and
        // the hover is then locked in place.
        if (m_ui.Buttons.Count == 0)
        {
            if (m_ui.SelectableGroup.DefaultSelectable != null)
            {
                UISelection.TryHover(m_ui.SelectableGroup.DefaultSelectable);
            }
            UISelection.LockHoveredObject(m_ui.SelectableGroup);
        }
    }
}
