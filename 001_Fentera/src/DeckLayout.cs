using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The layout of a deck, staggers last card of a deck.
/// </summary>
public class DeckLayout : CardContainerLayout
{
    [SerializeField]
    protected Vector3 m_topCardSpacing;

    protected override Vector3 CalculatePosition(Card a_card, List<Card> a_cards, int a_index)
    {
        int index = a_index;

        // The last card sits one spacing step back plus the top spacing. For example, three cards
        // give 0, s and s + top.
        if (index < a_cards.Count - 1)
        {
            return m_cardSpacing * index;
        }
        else
        {
            return (m_cardSpacing * (index - 1)) + m_topCardSpacing;
        }
    }
}
