using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fans cards out like a hand: each slot is one card spacing along the row, turned one rotation
/// step and dropped along an arc the further it is from slot zero. StartingOffset moves every card
/// by whole slots.
/// </summary>
public class HandLayout : CardContainerLayout
{
    /// <summary>
    /// Added per slot squared, so the fan bends away from slot zero.
    /// </summary>
    [SerializeField]
    private Vector3 m_arc = new Vector3(0f, 0f, -0.005f);

    /// <summary>
    /// Centres the fan on its middle card before the starting offset is applied.
    /// </summary>
    [SerializeField]
    private bool m_centreCards;

    private int m_startingOffset;

    public int StartingOffset
    {
        get { return m_startingOffset; }
        set { m_startingOffset = value; }
    }

    protected override Vector3 CalculatePosition(Card a_card, List<Card> a_cards, int a_index)
    {
        float slot = GetSlot(a_cards, a_index);
        return m_cardSpacing * slot + m_arc * (slot * slot);
    }

    protected override Quaternion CalculateRotation(Card a_card, List<Card> a_cards, int a_index)
    {
        return Quaternion.Euler(m_rotation * GetSlot(a_cards, a_index));
    }

    private float GetSlot(List<Card> a_cards, int a_index)
    {
        float slot = a_index + m_startingOffset;
        if (m_centreCards && a_cards != null && a_cards.Count > 1)
        {
            slot -= (a_cards.Count - 1) * 0.5f;
        }
        return slot;
    }
}
