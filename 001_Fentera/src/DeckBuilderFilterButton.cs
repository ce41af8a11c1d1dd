/*
 * Shows one deck-builder filter as a labelled tab that knows its filter and position. The tab
 * reports clicks through OnSelected, shows an active marker on request, and swaps its label colour
 * when marked empty.
 */
using Fentera;
using UnityEngine;

public class DeckBuilderFilterButton : MonoBehaviour
{
    public delegate void ButtonDelegate(DeckBuilderFilterButton a_button);

    [SerializeField] private UILabel m_label;
    [SerializeField] private UISelectable m_selectable;
    [SerializeField] private GameObject m_active;
    [SerializeField] private Color m_defaultColour;
    [SerializeField] private Color m_emptyColour;
    private int m_index;
    private DeckBuilderFilter m_filter;
    public ButtonDelegate OnSelected;

    public DeckBuilderFilter Filter => m_filter;
    public int Index => m_index;
    public UISelectable Selectable => m_selectable;
    public UILabel Label => m_label;

    /// <summary>
    /// Write-only: setting it only changes the label colour and stores no state.
    /// </summary>
    public bool Empty
    {
        set
        {
            m_label.color = value ? m_emptyColour : m_defaultColour;
        }
    }

    /// <summary>
    /// The label is filled from the filter's own string library. The selectable's action is hooked
    /// here, so the button reports nothing until Init runs.
    /// </summary>
    public void Init(DeckBuilderFilter a_filter, int a_index)
    {
        m_index = a_index;

        UIUtils.SetLabelText(Label, a_filter.Name, a_filter.StringLibrary);

        m_filter = a_filter;

        Selectable.SelectAction = Select;

        // reset
        Empty = false;
    }

    public void ShowActive(bool a_tf)
    {
        m_active.SetActive(a_tf);
    }

    private void Select(UISelectable a_selectable)
    {
        if (OnSelected != null)
            OnSelected(this);
    }
}
