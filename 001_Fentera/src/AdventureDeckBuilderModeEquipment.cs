/*
 * Equipment mode: the pool is the adventure's equipment card pool, nothing starts chosen, and the
 * adventure's required equipment count sets how many cards must be picked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdventureDeckBuilderModeEquipment : AdventureDeckBuilderModeBasic
{
	#region Interface
	#endregion						
	#region Logic

	public override List<CardLink> GetSourceCardLinkList(AdventureCard a_adventureCard)
	{
		return a_adventureCard.Adventure.EquipmentCardPool;
	}

	public override IEnumerable<Card> GetDefaultChosenList(AdventureCard a_adventureCard)
	{
		yield break;
	}

	public override int CalculateTotalRequired(AdventureCard a_adventureCard)
	{
		return a_adventureCard.Adventure.RequiredEquipmentCards;
	}

	#endregion
}
