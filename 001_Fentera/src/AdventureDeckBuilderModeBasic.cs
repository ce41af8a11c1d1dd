/*
 * Shared logic for modes that pick a fixed number of cards per round: the instruction parameters
 * are the current Choice's required and picked counts, and the trait summary panel is chosen by
 * card kind. Apply deals the chosen cards to the deck manager's default containers. Discard sends
 * each remaining pool card to the refill container of its type's stockpile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class AdventureDeckBuilderModeBasic : AdventureDeckBuilderMode
{
	#region Interface

	[SerializeField] private int m_choiceRequired = 2;
	public override int ChoiceRequired { get { return m_choiceRequired; } }
	public override bool ClearDeckBrowser { get { return false; } }
	public override bool CirculateCards { get { return true; } }
	[SerializeField] private CardTraitSummary m_encounterTraitSummary = null;
	[SerializeField] private CardTraitSummary m_equipmentTraitSummary = null;

	[SerializeField] private StringLink m_instructions = null;
	public override IStringLibraryReader Instructions { get { return m_instructions; } }
	/// <summary>
	/// This reads CurrentChoice, so it only gives values while a Choice is open.
	/// </summary>
	public override object[] InstructionsParams { get { return new object[] { CurrentChoice.Required, CurrentChoice.ChosenCards.Count }; } }
	#endregion
	#region Logic

	public override CardTraitSummary GetTraitSummary(Card a_card)
	{
        // Returns null for any card that is neither an encounter card nor an equipment card.
        if (a_card is EncounterCard) { return m_encounterTraitSummary; }
        if (a_card is EquipmentCard) { return m_equipmentTraitSummary; }
		return null;
	}

	public override void Apply(Action a_callback)
	{
		DeckManager deckManager = DeckManager.Instance;

		CardBatchDeal.Data data = new CardBatchDeal.Data();
		data.Cards = new List<Card>(this.ChosenCards);
		data.GetContainer = deckManager.GetDefaultContainer;
		// Wraps the caller's Action to fit the queue callback signature; the batch data passed
		// back is ignored.
		data.QueueCallback = delegate(CardBatchDeal.Data d) { a_callback(); };
		Card.Deal(data);
	}

	public override void Discard()
	{
		CardBatchDeal.Data data = new CardBatchDeal.Data();
		data.Cards = new List<Card>(this.CardPool);
		// Each card goes to the refill container of the stockpile deck that matches its own card
		// type.
		data.GetContainer = delegate(Card c) { return DeckManager.Instance.GetStockpileDeck(c.CardType).RefillContainer; };
		Card.Discard(data);
	}

	#endregion
}
