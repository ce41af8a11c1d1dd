using UnityEngine;

/// <summary>
/// One choice on an encounter page: shows the option's text and its number key, and reports the
/// option's index when chosen. A disabled option stays visible but cannot be chosen.
/// </summary>
public class PageOptionButton : MonoBehaviour
{
    public enum StateType
    {
        None,
        Disabled
    }

    public delegate void OnOptionChosenDelegate(PageOptionButton a_pageOptionButton, int a_index);

    /// <summary>
    /// What the panel builds a button from. OptionIndex is the index into the page's option list,
    /// ButtonIndex the position among the buttons shown.
    /// </summary>
    public class Data
    {
        public PageOptionButton Prefab;
        public Page.Option Option;
        public StringLibrary StringLibrary;
        public bool IsContinueOption;
        public int OptionIndex;
        public int ButtonIndex;
        public StateType InitialState = StateType.None;
    }

    [SerializeField]
    private UILabel m_label;

    /// <summary>
    /// Shows the option's utility text, when it has one; may be left empty.
    /// </summary>
    [SerializeField]
    private UILabel m_utilityLabel;

    /// <summary>
    /// Shows the number key that chooses the option; may be left empty.
    /// </summary>
    [SerializeField]
    private UILabel m_numberLabel;

    [SerializeField]
    private Color m_disabledColour = new Color(0.5f, 0.5f, 0.5f, 1.0f);

    private Data m_data;
    private StateType m_state = StateType.None;
    private Color m_labelColour = Color.white;

    public event OnOptionChosenDelegate OnOptionChosen;

    public UISelectable Selectable
    {
        get { return GetComponent<UISelectable>(); }
    }

    public bool IsContinueOption
    {
        get { return m_data != null && m_data.IsContinueOption; }
    }

    public int OptionIndex
    {
        get { return m_data != null ? m_data.OptionIndex : -1; }
    }

    public StateType State
    {
        get { return m_state; }
    }

    /// <summary>
    /// Fills the labels from the option and takes the initial state. The number key shown is the
    /// button's position plus one, for the first nine buttons.
    /// </summary>
    public void Init(Data a_data)
    {
        m_data = a_data;

        if (m_label != null)
        {
            m_labelColour = m_label.color;

            Page.Option option = a_data.Option;
            if (!a_data.IsContinueOption && option != null && option.Content != null && option.Content.HasKey && a_data.StringLibrary != null)
            {
                UIUtils.SetLabelText(m_label, option.Content, a_data.StringLibrary);
            }
        }

        if (m_utilityLabel != null)
        {
            Page.Option option = a_data.Option;
            bool hasUtilityText = option != null && option.UtilityText != null && option.UtilityText.HasKey && a_data.StringLibrary != null;

            m_utilityLabel.gameObject.SetActive(hasUtilityText);
            if (hasUtilityText)
            {
                UIUtils.SetLabelText(m_utilityLabel, option.UtilityText, a_data.StringLibrary);
            }
        }

        if (m_numberLabel != null)
        {
            bool hasKey = !a_data.IsContinueOption && a_data.ButtonIndex < 9;
            m_numberLabel.gameObject.SetActive(hasKey);
            m_numberLabel.text = hasKey ? (a_data.ButtonIndex + 1).ToString() : string.Empty;
        }

        UISelectable selectable = Selectable;
        if (selectable != null)
        {
            selectable.SelectAction = OnSelected;
        }

        SetState(a_data.InitialState);
    }

    public void SetState(StateType a_state)
    {
        m_state = a_state;

        bool enabledState = a_state != StateType.Disabled;

        UISelectable selectable = Selectable;
        if (selectable != null)
        {
            selectable.IsEnabled = enabledState;
        }

        if (m_label != null)
        {
            m_label.color = enabledState ? m_labelColour : m_disabledColour;
        }
    }

    /// <summary>
    /// The chosen button leaves the choice list: it can no longer be hovered or chosen and its
    /// number key is hidden.
    /// </summary>
    public void OnTransition()
    {
        UISelectable selectable = Selectable;
        if (selectable != null)
        {
            selectable.IsSelectable = false;
            selectable.SelectAction = null;
        }

        if (m_numberLabel != null)
        {
            m_numberLabel.gameObject.SetActive(false);
        }
    }

    private void OnSelected(UISelectable a_selectable)
    {
        if (m_state == StateType.Disabled)
        {
            return;
        }

        if (OnOptionChosen != null)
        {
            OnOptionChosen(this, OptionIndex);
        }
    }
}
