using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Returns end of Deck
/// </summary>
public class DeckTamperMethodEnd : DeckTamperMethod {
	/// <summary>
	/// Return tamper index to insert tamper card at
	/// </summary>
	public override int GetIndex(CardContainer a_cardContainer, List<Card> a_tamperCards, int a_index) {
		// Inserting at the count appends after the last card.
		return a_cardContainer.Cards.Count;
	}
}
