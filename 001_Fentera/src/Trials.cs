/*
 * Static helpers over a serializable list of equipped trial cards. An AdventureCard is also kept
 * in its own slot, and unequipping clears that slot only when it holds the same card.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Trials
{
	[Serializable]
	public class Data
	{
		public AdventureCard AdventureCard;
		public List<TrialCard> TrialCards = new List<TrialCard>();
	}

	public static void Equip(Data a_data, TrialCard a_card)
	{
		Debug.Log("Equipping " + a_card.name, a_card);

		var adventureCard = a_card as AdventureCard;

		if (adventureCard != null)
		{
			a_data.AdventureCard = adventureCard;
		}

		a_data.TrialCards.Add(a_card);
	}

	public static void Unequip(Data a_data, TrialCard a_card)
	{
		Debug.Log("Unequipping " + a_card.name, a_card);

		if (a_data.AdventureCard == a_card)
		{
			a_data.AdventureCard = null;
		}

		// List.Remove takes out only the first match, so a card equipped twice stays listed once.
		a_data.TrialCards.Remove(a_card);
	}

	public static bool Contains(Data a_data, TrialCard a_card)
	{
		return a_data.TrialCards.Contains(a_card);
	}
}
