/*
 * Base for components that show one integer stat, which each subclass reads through GetStat. When
 * the panel has a comparison panel holding a card, an up or down arrow marks whether this card's
 * stat is higher or lower. For example, 5 against 3 shows the up arrow, and 4 against 4 shows
 * neither.
 */
using UnityEngine;

public abstract class CardInfoStat : CardInfoComponent
{
    #region SerializeFields
    [SerializeField]
    private UILabel m_counter;
    [SerializeField]
    private UISprite m_up;
    [SerializeField]
    private UISprite m_down;

    public abstract int GetStat(Card a_card);
    #endregion

    /// <summary>
    /// Sets the card component.
    /// </summary>
    /// <param name="a_card">The card.</param>
    public override void SetCard(Card a_card, CardInfoPanel a_cardInfoPanel)
    {
        if (a_card != null)
        {
            int stat = GetStat(a_card);

            m_counter.text = stat.ToString();

            // Both the comparison panel and its card must be set; otherwise both arrows are
            // hidden.
            if (a_cardInfoPanel.CompareTo != null && a_cardInfoPanel.CompareTo.Card != null)
            {
                int toCompare = GetStat(a_cardInfoPanel.CompareTo.Card);
                m_up.enabled = stat > toCompare;
                m_down.enabled = stat < toCompare;
            }
            else
            {
                m_up.enabled = false;
                m_down.enabled = false;
            }
        }
        else
        {
            // A null card clears the counter and both arrows instead of leaving the previous
            // card's values.
            m_counter.text = string.Empty;
            m_up.enabled = false;
            m_down.enabled = false;
        }
    }

    /// <summary>
    /// Called when the card panel is being refreshed and the component needs to refresh itself.
    /// </summary>
    public override void OnRefresh(Card a_card, CardInfoPanel a_cardInfoPanel)
    {
        // Refreshing simply re-runs SetCard, so the comparison arrows are recomputed against the
        // comparison panel's current card.
        SetCard(a_card, a_cardInfoPanel);
    }
}
