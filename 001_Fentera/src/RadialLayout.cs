/*
 * Places cards on a horizontal circle of m_radius at height m_posY, shifted by the base layout's
 * position.
 */
using UnityEngine;
using System.Collections.Generic;

public class RadialLayout : CardContainerLayout
{
    [SerializeField]
    private float m_radius;

    [SerializeField]
    private int m_cardCount;

    [SerializeField]
    private float m_offset = 0;

    [SerializeField]
    private float m_posY = 0f;

    [SerializeField]
    private Vector2 m_scale = Vector2.one;

    protected override Vector3 CalculatePosition(Card a_card, List<Card> a_cards, int a_index)
    {
        Vector3 pos = base.CalculatePosition(a_card, a_cards, a_index);
        int index = a_index;

        // Slots divide the circle by m_cardCount, not by the cards present, and m_offset shifts in
        // slot units. For example, 8 slots, offset 0.5 and index 1 give 3π/8.
        float angle = (2 * Mathf.PI / m_cardCount) * index + (2 * Mathf.PI / m_cardCount) * m_offset;
        float x = Mathf.Sin(angle) * m_radius + pos.x;
        // A scale other than 1 changes x to x·|x|/radius·scale; z is treated the same way with
        // scale.y, and the base position's y is added to z.
        if (m_scale.x != 1.0f)
        {
            x *= Mathf.Abs(x) / m_radius * m_scale.x;
        }

        float z = Mathf.Cos(angle) * m_radius + pos.y;
        if (m_scale.y != 1.0f)
        {
            z *= Mathf.Abs(z) / m_radius * m_scale.y;
        }

        return new Vector3(x, m_posY, z);
    }
}
