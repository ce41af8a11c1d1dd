using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The visible part of a Dialogue: its text and one button per option. Until an option is given
/// an action, selecting it closes the dialogue; cancel always closes it.
/// </summary>
public class UIDialogue : MonoBehaviour
{
    [SerializeField]
    private UILabel m_textLabel = null;
    [SerializeField]
    private UISelectableGroup m_selectableGroup = null;
    [SerializeField]
    private UIGrid m_buttonGrid = null;
    [SerializeField]
    private UISelectable m_buttonPrefab = null;

    private List<UISelectable> m_buttons = new List<UISelectable>();

    /// <summary>
    /// One button per option, in option order.
    /// </summary>
    public List<UISelectable> Buttons
    {
        get { return m_buttons; }
    }

    public UISelectableGroup SelectableGroup
    {
        get
        {
            if (m_selectableGroup == null)
            {
                m_selectableGroup = GetComponentInChildren<UISelectableGroup>(true);
            }
            return m_selectableGroup;
        }
    }

    /// <summary>
    /// Sets the text and builds the option buttons. The first button is the group's default.
    /// </summary>
    public void Setup(Dialogue a_dialogue, StringLink a_text, Dialogue.OptionData[] a_optionData)
    {
        SetText(a_text);

        UISelectableGroup selectableGroup = SelectableGroup;
        selectableGroup.CancelAction = (UISelectable s) => { a_dialogue.Close(); };

        int optionCount = a_optionData != null ? a_optionData.Length : 0;
        for (int i = 0; i < optionCount; ++i)
        {
            Transform parent = m_buttonGrid != null ? m_buttonGrid.transform : transform;
            UISelectable button = ObjectUtils.Instantiate(m_buttonPrefab, parent, true);
            button.gameObject.name = i.ToString();
            button.SelectAction = (UISelectable s) => { a_dialogue.Close(); };

            // The option text is shown when its component reads from a string library.
            IStringLibraryReader reader = (object)a_optionData[i].Text as IStringLibraryReader;
            if (reader != null)
            {
                SetButtonLabel(button, reader, null);
            }

            selectableGroup.Add(button);
            m_buttons.Add(button);
        }

        if (m_buttons.Count > 0)
        {
            selectableGroup.DefaultSelectable = m_buttons[0];
        }

        if (m_buttonGrid != null)
        {
            m_buttonGrid.repositionNow = true;
        }
    }

    public void SetText(IStringLibraryReader a_text, params object[] a_params)
    {
        if (m_textLabel != null)
        {
            UIUtils.SetLabelText(m_textLabel, a_text, a_params);
        }
    }

    public void SetOptionLabel(int a_optionIndex, IStringLibraryReader a_reader, params object[] a_params)
    {
        SetButtonLabel(m_buttons[a_optionIndex], a_reader, a_params);
    }

    /// <summary>
    /// The action replaces the close; it closes the dialogue itself when it should.
    /// </summary>
    public void SetOptionAction(int a_optionIndex, Dialogue a_dialogue, Action a_action)
    {
        if (a_action == null)
        {
            m_buttons[a_optionIndex].SelectAction = (UISelectable s) => { a_dialogue.Close(); };
        }
        else
        {
            m_buttons[a_optionIndex].SelectAction = (UISelectable s) => { a_action(); };
        }
    }

    /// <summary>
    /// Both the selectable and its UIButton components are toggled, so input and visuals stay in
    /// step.
    /// </summary>
    public void SetOptionEnabled(int a_optionIndex, bool a_enabled)
    {
        UISelectable button = m_buttons[a_optionIndex];
        button.enabled = a_enabled;

        UIButton[] uiButtons = button.GetComponents<UIButton>();
        for (int i = 0; i < uiButtons.Length; ++i)
        {
            uiButtons[i].isEnabled = a_enabled;
        }
    }

    private static void SetButtonLabel(UISelectable a_button, IStringLibraryReader a_reader, object[] a_params)
    {
        UILabel label = a_button.GetComponentInChildren<UILabel>(true);
        if (label != null)
        {
            UIUtils.SetLabelText(label, a_reader, a_params ?? new object[0]);
        }
    }
}
