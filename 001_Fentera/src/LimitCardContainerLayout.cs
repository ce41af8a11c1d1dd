/*
 * Lays cards in a line by m_cardSpacing but swaps the slots below and above m_limit.
 */
using UnityEngine;
using System.Collections.Generic;

public class LimitCardContainerLayout : CardContainerLayout
{
    [SerializeField]
    private int m_limit = 60;

    public int Limit
    {
        get
        {
            return m_limit;
        }
    }

    protected override Vector3 CalculatePosition(Card a_card, List<Card> a_cards, int a_index)
    {
        int index = a_index;
        // With the default limit of 60, index 5 goes to slot 65 and index 62 to slot 2.
        if (index < m_limit)
        {
            index += m_limit;
        }
        else
        {
            index -= m_limit;
        }

        return m_cardSpacing * index;
    }
}
