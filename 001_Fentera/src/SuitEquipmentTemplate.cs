/*
 * Equipment template that adds one serialized suit chosen from four values.
 */
using UnityEngine;

public class SuitEquipmentTemplate : EquipmentTemplate
{
    public enum EquipmentSuit
    {
        Assassin,
        Holy,
        Hunter,
        Sorcery
    }

    [SerializeField] private EquipmentSuit m_suit;

    public EquipmentSuit Suit { get { return m_suit; } }
}
