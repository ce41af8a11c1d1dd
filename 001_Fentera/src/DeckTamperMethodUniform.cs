using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Returns index uniformly.
/// </summary>
public class DeckTamperMethodUniform : DeckTamperMethod {
	/// <summary>
	/// Return tamper index to insert tamper card at
	/// </summary>
	public override int GetIndex(CardContainer a_cardContainer, List<Card> a_tamperCards, int a_index) {
		// Set uniform index
		int uniformBy = Mathf.FloorToInt((float)(a_cardContainer.Cards.Count - a_index) / a_tamperCards.Count);
		// Positions are spaced evenly by the floor of the remaining cards over the tamper count;
		// 10 cards, 3 tamper cards, index 1 give floor(9 / 3) = 3, so index 3.
		return uniformBy * a_index;
	}
}
