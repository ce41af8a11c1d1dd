using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a page of cards in a row around the centre card, with the cards before the page piled
/// on a left stack and those after it on a right stack.
/// </summary>
public class CardBrowserLayout : CardContainerLayout
{
    [SerializeField]
    private int m_pageSize = 5;

    [SerializeField]
    private Vector3 m_leftStackPosition = new Vector3(-1f, 0f, 0f);

    [SerializeField]
    private Vector3 m_rightStackPosition = new Vector3(1f, 0f, 0f);

    /// <summary>
    /// Offset between two cards of a stack.
    /// </summary>
    [SerializeField]
    private Vector3 m_stackSpacing = new Vector3(0f, 0.002f, 0f);

    private int m_centreIndex;
    private CardContainer m_container;
    private int m_lastCardCount;

    public int CentreIndex
    {
        get { return m_centreIndex; }
        set { m_centreIndex = value; }
    }

    /// <summary>
    /// First card of the page: the centre card sits in the middle of the page unless the page
    /// would run past either end of the cards.
    /// </summary>
    public int PageStartIndex
    {
        get
        {
            int count = CardCount;
            int start = m_centreIndex - m_pageSize / 2;
            return Mathf.Clamp(start, 0, Mathf.Max(0, count - m_pageSize));
        }
    }

    /// <summary>
    /// Last card of the page (inclusive).
    /// </summary>
    public int PageEndIndex
    {
        get { return Mathf.Min(CardCount, PageStartIndex + m_pageSize) - 1; }
    }

    private int CardCount
    {
        get
        {
            if (m_container == null)
            {
                m_container = GetComponentInParent<CardContainer>();
            }
            return (m_container != null) ? m_container.Cards.Count : m_lastCardCount;
        }
    }

    protected override Vector3 CalculatePosition(Card a_card, List<Card> a_cards, int a_index)
    {
        m_lastCardCount = a_cards.Count;

        int start = PageStartIndex;
        int end = PageEndIndex;
        if (a_index < start)
        {
            return m_leftStackPosition + m_stackSpacing * a_index;
        }
        if (a_index > end)
        {
            return m_rightStackPosition + m_stackSpacing * (a_cards.Count - 1 - a_index);
        }

        int pageCount = end - start + 1;
        float slot = (a_index - start) - (pageCount - 1) * 0.5f;
        return m_cardSpacing * slot;
    }

    protected override Quaternion CalculateRotation(Card a_card, List<Card> a_cards, int a_index)
    {
        if (a_index < PageStartIndex || a_index > PageEndIndex)
        {
            return Quaternion.identity;
        }
        return Quaternion.Euler(m_rotation * (a_index - m_centreIndex));
    }
}
