using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the deck of the active mode. The mode's cards are dealt out and its trait filters fill
/// the filter bar; the filter button hands input to the bar until the filters are hidden again.
/// </summary>
public class DeckBuilderState_Build : DeckBuilderState
{
    [SerializeField]
    private DeckBuilderFilterBar m_filterBar;

    /// <summary>
    /// The button that opens the filters while building.
    /// </summary>
    [SerializeField]
    private InputButton m_filterButton = InputButton.F1;

    private DeckBuilderMode m_mode;
    private List<DeckBuilderFilter> m_filters = new List<DeckBuilderFilter>();
    private bool m_filtersActive;

    /// <summary>
    /// True while the filter bar has the input.
    /// </summary>
    public bool FiltersActive()
    {
        return m_filtersActive;
    }

    /// <summary>
    /// Gives the input back to the deck being built.
    /// </summary>
    public void HideFilters()
    {
        if (!m_filtersActive)
        {
            return;
        }

        m_filtersActive = false;
        if (m_filterBar != null)
        {
            m_filterBar.AllowInput = false;
        }
        if (m_mode != null)
        {
            m_mode.SelectBuild();
        }
    }

    protected override void OnEnter()
    {
        m_mode = DeckBuilder.ActiveMode;
        m_filtersActive = false;
        if (m_mode == null)
        {
            return;
        }

        UIInputManager.OnInputButton += OnInputButton;
        m_mode.StartBuilding(OnBuildingStarted);
    }

    protected override void OnExit()
    {
        UIInputManager.OnInputButton -= OnInputButton;

        if (m_filterBar != null)
        {
            m_filterBar.OnFilterSelected -= OnFilterSelected;
            m_filterBar.Init(new List<DeckBuilderFilter>());
        }
        m_filters.Clear();
        m_filtersActive = false;

        if (m_mode != null)
        {
            m_mode.StopBuilding();
            m_mode.Clear(null);
            m_mode = null;
        }
    }

    /// <summary>
    /// Once the deck holds its cards, the rest of the pool is dealt unfiltered and the filter bar
    /// is filled from the pool.
    /// </summary>
    private void OnBuildingStarted(DeckBuilderMode a_mode)
    {
        // The state may have been left while the deck was dealt.
        if (a_mode != m_mode)
        {
            return;
        }

        m_filters = new List<DeckBuilderFilter>(m_mode.GetFilters(m_mode.CardPool));
        if (m_filterBar != null)
        {
            m_filterBar.Init(m_filters);
            m_filterBar.AllowInput = false;
            m_filterBar.OnFilterSelected += OnFilterSelected;
        }

        List<CardBatchDeal> dealing = new List<CardBatchDeal>(Card.BatchDeals);
        m_mode.PopulatePlayerCardSet(null);
        dealing = Card.BatchDeals.FindAll(a_deal => !dealing.Contains(a_deal));
        StartCoroutine(SelectBuildOnceDealt(a_mode, dealing));
    }

    /// <summary>
    /// The collection lands over the next frames; the mode's selection looks at where its cards are.
    /// </summary>
    private IEnumerator SelectBuildOnceDealt(DeckBuilderMode a_mode, List<CardBatchDeal> a_deals)
    {
        while (a_deals.Exists(a_deal => !Dealt(a_deal.DealData)))
        {
            yield return null;
        }

        if (a_mode == m_mode)
        {
            m_mode.SelectBuild();
        }
    }

    /// <summary>
    /// True once every card of the deal is held by the container it was dealt to.
    /// </summary>
    private static bool Dealt(CardBatchDeal.Data a_data)
    {
        foreach (Card card in a_data.Cards)
        {
            CardContainer target = a_data.GetContainer != null ? a_data.GetContainer(card) : a_data.ToContainer;
            if (card.Container != target)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// An index outside the filters shows every card.
    /// </summary>
    private void OnFilterSelected(int a_index)
    {
        if (m_mode == null)
        {
            return;
        }

        List<DeckBuilderFilter> active = new List<DeckBuilderFilter>();
        if (a_index >= 0 && a_index < m_filters.Count)
        {
            active.Add(m_filters[a_index]);
        }
        m_mode.PopulatePlayerCardSet(active);
    }

    private void OnInputButton(InputButton a_button)
    {
        if (a_button != m_filterButton || Transitioning || m_mode == null || m_filters.Count == 0)
        {
            return;
        }

        if (m_filtersActive)
        {
            HideFilters();
        }
        else
        {
            m_filtersActive = true;
            if (m_filterBar != null)
            {
                m_filterBar.AllowInput = true;
            }
        }
    }
}
