using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Abstract class for building different tamper methods.
/// </summary>
public abstract class DeckTamperMethod : MonoBehaviour {
	/// <summary>
	/// Return tamper index to insert tamper card at
	/// </summary>
	public abstract int GetIndex(CardContainer a_cardContainer, List<Card> a_tamperCards, int a_index);
}
