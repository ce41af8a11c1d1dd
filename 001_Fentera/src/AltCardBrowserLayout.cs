using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays a container out as pages: below the page threshold every card sits in one centred row;
/// from the threshold up, PageSize cards from PageStartIndex sit in the row and the cards before
/// and after the page pile on left and right stacks.
/// </summary>
public class AltCardBrowserLayout : CardContainerLayout
{
    public enum CardLocation
    {
        Normal,
        LeftStack,
        RightStack,
        /// <summary>
        /// A card on the page, the same location as Normal.
        /// </summary>
        Active = Normal,
    }

    public delegate void PageChangeDelegate();

    [SerializeField]
    private int m_pageSize = 5;

    /// <summary>
    /// Card count from which the layout pages.
    /// </summary>
    [SerializeField]
    private int m_pageThreshold = 6;

    [SerializeField]
    private Vector3 m_leftStackPosition = new Vector3(-1f, 0f, 0f);

    [SerializeField]
    private Vector3 m_rightStackPosition = new Vector3(1f, 0f, 0f);

    [SerializeField]
    private Vector3 m_stackSpacing = new Vector3(0f, 0.002f, 0f);

    private int m_pageStartIndex;
    private int m_cardCount;
    private Vector3 m_rootPosOffset;

    public event PageChangeDelegate OnPageChange;

    public int PageSize
    {
        get { return m_pageSize; }
    }

    public int PageThreshold
    {
        get { return m_pageThreshold; }
    }

    /// <summary>
    /// Setting a different start index raises OnPageChange.
    /// </summary>
    public int PageStartIndex
    {
        get { return m_pageStartIndex; }
        set
        {
            if (m_pageStartIndex != value)
            {
                m_pageStartIndex = value;
                if (OnPageChange != null)
                {
                    OnPageChange();
                }
            }
        }
    }

    /// <summary>
    /// The number of cards the layout is expected to hold, so a page is laid out for the full
    /// count while cards are still arriving; the live count wins when it is larger.
    /// </summary>
    public int CardCount
    {
        get { return m_cardCount; }
        set { m_cardCount = value; }
    }

    /// <summary>
    /// Added to every card position.
    /// </summary>
    public Vector3 RootPosOffset
    {
        get { return m_rootPosOffset; }
        set { m_rootPosOffset = value; }
    }

    public CardLocation GetCardLocation(Card a_card, List<Card> a_cards)
    {
        return GetLocation(a_cards.IndexOfRef(a_card), a_cards);
    }

    private bool IsPaging(List<Card> a_cards)
    {
        return GetCount(a_cards) >= m_pageThreshold;
    }

    private int GetCount(List<Card> a_cards)
    {
        return Mathf.Max(m_cardCount, a_cards != null ? a_cards.Count : 0);
    }

    private CardLocation GetLocation(int a_index, List<Card> a_cards)
    {
        if (!IsPaging(a_cards))
        {
            return CardLocation.Normal;
        }
        if (a_index < m_pageStartIndex)
        {
            return CardLocation.LeftStack;
        }
        if (a_index >= m_pageStartIndex + m_pageSize)
        {
            return CardLocation.RightStack;
        }
        return CardLocation.Normal;
    }

    protected override Vector3 CalculatePosition(Card a_card, List<Card> a_cards, int a_index)
    {
        int count = GetCount(a_cards);
        Vector3 position;

        switch (GetLocation(a_index, a_cards))
        {
            case CardLocation.LeftStack:
                position = m_leftStackPosition + m_stackSpacing * a_index;
                break;
            case CardLocation.RightStack:
                position = m_rightStackPosition + m_stackSpacing * (count - 1 - a_index);
                break;
            default:
                {
                    int first = IsPaging(a_cards) ? m_pageStartIndex : 0;
                    int rowCount = IsPaging(a_cards) ? m_pageSize : count;
                    float slot = (a_index - first) - (rowCount - 1) * 0.5f;
                    position = m_cardSpacing * slot;
                }
                break;
        }

        return position + m_rootPosOffset;
    }

    protected override Quaternion CalculateRotation(Card a_card, List<Card> a_cards, int a_index)
    {
        return Quaternion.Euler(m_rotation);
    }
}
