/*
 * Returns DeckManager's CardContainer objects themselves, unlike GameDeckCards, which copies their
 * cards into link lists. Callers receive whatever DeckManager holds at the moment of the read,
 * with no caching and no null check on DeckManager.Instance. Each property passes one container
 * straight through, so a missing deck manager fails on access instead of giving null.
 */
using UnityEngine;

public class GameDecks : MonoBehaviour
{
	public CardContainer StartingDeck
	{
		get
		{
			return DeckManager.Instance.StartingDeck;
		}
	}
	
	public CardContainer EquipmentDeck
	{
		get
		{
			return DeckManager.Instance.EquipmentDeck;
		}
	}
	
	public CardContainer EncounterDeck
	{
		get
		{
			return DeckManager.Instance.EncounterDeck;
		}
	}

	public CardContainer MonsterDeck
	{
		get
		{
			return DeckManager.Instance.MonsterDeck;
		}
	}
	
	public CardContainer BlessingDeck
	{
		get
		{
			return DeckManager.Instance.BlessingDeck;
		}
	}
	
	public CardContainer CurseDeck
	{
		get
		{
			return DeckManager.Instance.CurseDeck;
		}
	}

	public CardContainer GainDeck
	{
		get
		{
			return DeckManager.Instance.GainDeck;
		}
	}

	public CardContainer PainDeck
	{
		get
		{
			return DeckManager.Instance.PainDeck;
		}
	}
	
	public CardContainer DealerDeck
	{
		get
		{
			return DeckManager.Instance.DealerDeck;
		}
	}
	
	public CardContainer ReserveDeck
	{
		get
		{
			return DeckManager.Instance.ReserveDeck;
		}
	}
	
	public CardContainer EncounterDiscardDeck
	{
		get
		{
			return DeckManager.Instance.EncounterDiscardDeck;
		}
	}

	public CardContainer MonsterDiscardDeck
	{
		get
		{
			return DeckManager.Instance.MonsterDiscardDeck;
		}
	}
	
	public CardContainer EquipmentDiscardDeck
	{
		get
		{
			return DeckManager.Instance.EquipmentDiscardDeck;
		}
	}
	
	public CardContainer BlessingDiscardDeck
	{
		get
		{
			return DeckManager.Instance.BlessingDiscardDeck;
		}
	}
	
	public CardContainer CurseDiscardDeck
	{
		get
		{
			return DeckManager.Instance.CurseDiscardDeck;
		}
	}

	public CardContainer GainDiscardDeck
	{
		get
		{
			// GainDiscardDeck returns DeckManager's SupplyDiscardDeck, matching the same mapping
			// in GameDeckCards.
			return DeckManager.Instance.SupplyDiscardDeck;
		}
	}

	public CardContainer PainDiscardDeck
	{
		get
		{
			return DeckManager.Instance.PainDiscardDeck;
		}
	}
	
	public CardContainer GenericDiscardDeck
	{
		get
		{
			return DeckManager.Instance.GenericDiscardDeck;
		}
	}
	
	public CardContainer DisplayContainer
	{
		get
		{
			// Passes through the display container, which lives next to the decks on DeckManager.
			return DeckManager.Instance.DisplayContainer;
		}
	}
}
