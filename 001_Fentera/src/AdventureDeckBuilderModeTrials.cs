/*
 * Optional trial mode: the adventure's optional trial cards are offered, and the adventure card
 * itself starts as chosen. A total of -1 means no picks are required. Apply activates each chosen
 * card except the adventure card as one sequence, and Discard sends the remaining pool cards away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdventureDeckBuilderModeTrials : AdventureDeckBuilderMode
{
	#region Interface

	[SerializeField] private CardTraitSummary m_traitSummary = null;

	[SerializeField] private StringLink m_instructions = null;
	public override IStringLibraryReader Instructions { get { return m_instructions; } }
	public override object[] InstructionsParams { get { return null; } }

	/// <summary>
	/// With -1, a Choice ends only when every card offered in it has been picked.
	/// </summary>
	public override int ChoiceRequired { get { return -1; } }
	public override bool ClearDeckBrowser { get { return true; } }
	public override bool CirculateCards { get { return false; } }
	#endregion						
	#region Logic

	public override List<CardLink> GetSourceCardLinkList(AdventureCard a_adventureCard)
	{
		return a_adventureCard.Adventure.OptionalTrialCards;
	}

	public override IEnumerable<Card> GetDefaultChosenList(AdventureCard a_adventureCard)
	{
		// The adventure card starts as chosen, so it counts toward Progress; Apply skips it.
		yield return a_adventureCard;
	}

	public override int CalculateTotalRequired(AdventureCard a_adventureCard)
	{
		// A negative total makes Optional true, so Init leaves CanEnd false.
		return -1;
	}

	public override CardTraitSummary GetTraitSummary(Card a_card)
	{
		return m_traitSummary;
	}

	public override void Apply(Action a_callback)
	{
		List<ISequencable> sequencables = new List<ISequencable>();

		for(int i = 0; i < this.ChosenCards.Count; ++i)
		{
			Card chosenCard = this.ChosenCards[i];
			// The pre-chosen adventure card is not activated again.
			if(chosenCard == this.DeckBuilder.AdventureCard) { continue; }

			Card.ActivateSequenceable activate = new Card.ActivateSequenceable(chosenCard, this.DeckBuilder);
			sequencables.Add(activate);
		}

		// a_callback runs once the sequence of activations finishes.
		Sequence.Begin(sequencables, a_callback);
	}

	public override void Discard()
	{
		CardBatchDeal.Data data = new CardBatchDeal.Data();
		data.Cards = new List<Card>(this.CardPool);
		Card.Discard(data);
	}

	#endregion
}
