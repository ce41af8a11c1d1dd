using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A card layout for combat transition.
/// </summary>
public class CombatTransitionLayout : CardContainerLayout
{
	[SerializeField]
	private Vector3 m_backCardScale;


    /// <summary>
    /// Calculates the scale of the card.
    /// </summary>
    protected override Vector3 CalculateScale(Card a_card, List<Card> a_cards)
    {
		// Every card not at index 0 gets the back scale. A null or empty list falls back to the
		// base scale.
		if (a_cards != null && a_cards.Count > 0)
		{
			int indexOf = a_cards.IndexOfRef(a_card);
			if(indexOf != 0)
			{
				return m_backCardScale;
			}
		}

        return base.CalculateScale(a_card, a_cards);
    }

}
