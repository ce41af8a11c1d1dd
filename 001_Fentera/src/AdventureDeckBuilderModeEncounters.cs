/*
 * Encounter mode: the pool is the adventure's encounter card pool, nothing starts chosen, and the
 * adventure's required encounter count sets how many cards must be picked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdventureDeckBuilderModeEncounters : AdventureDeckBuilderModeBasic
{
	#region Interface
	#endregion
	#region Logic

	public override List<CardLink> GetSourceCardLinkList(AdventureCard a_adventureCard)
	{
		return a_adventureCard.Adventure.EncounterCardPool;
	}

	public override IEnumerable<Card> GetDefaultChosenList(AdventureCard a_adventureCard)
	{
		yield break;
	}

	public override int CalculateTotalRequired(AdventureCard a_adventureCard)
	{
		return a_adventureCard.Adventure.RequiredEncounterCards;
	}

	#endregion
}
