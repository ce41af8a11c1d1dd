/*
 * Takes a snapshot of each deck held by DeckManager as a new list of CardLinks, one per card, in
 * container order. Every read builds a fresh list, so editing the returned list leaves the real
 * deck unchanged, and repeated reads cost a full copy. DeckManager.Instance is used without a null
 * check, so these properties need the deck manager to exist. GameDecks exposes the same containers
 * directly.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using AssetLinks;

public class GameDeckCards : MonoBehaviour
{
	public List<CardLink> StartingDeck
	{
		get
		{
			// The same Link-then-ToList pattern is used for every deck below. Only the source
			// container differs.
			return DeckManager.Instance.StartingDeck.Cards.Link<Card, CardLink>().ToList();
		}
	}
	
	public List<CardLink> EquipmentDeck
	{
		get
		{
			return DeckManager.Instance.EquipmentDeck.Cards.Link<Card, CardLink>().ToList();
		}
	}
	
	public List<CardLink> EncounterDeck
	{
		get
		{
			return DeckManager.Instance.EncounterDeck.Cards.Link<Card, CardLink>().ToList();
		}
	}

	public List<CardLink> MonsterDeck
	{
		get
		{
			return DeckManager.Instance.MonsterDeck.Cards.Link<Card, CardLink>().ToList();
		}
	}
	
	public List<CardLink> BlessingDeck
	{
		get
		{
			return DeckManager.Instance.BlessingDeck.Cards.Link<Card, CardLink>().ToList();
		}
	}
	
	public List<CardLink> CurseDeck
	{
		get
		{
			return DeckManager.Instance.CurseDeck.Cards.Link<Card, CardLink>().ToList();
		}
	}

	public List<CardLink> GainDeck
	{
		get
		{
			return DeckManager.Instance.GainDeck.Cards.Link<Card, CardLink>().ToList();
		}
	}

	public List<CardLink> PainDeck
	{
		get
		{
			return DeckManager.Instance.PainDeck.Cards.Link<Card, CardLink>().ToList();
		}
	}
	
	public List<CardLink> DealerDeck
	{
		get
		{
			return DeckManager.Instance.DealerDeck.Cards.Link<Card, CardLink>().ToList();
		}
	}
	
	public List<CardLink> ReserveDeck
	{
		get
		{
			return DeckManager.Instance.ReserveDeck.Cards.Link<Card, CardLink>().ToList();
		}
	}
	
	public List<CardLink> EncounterDiscardDeck
	{
		get
		{
			return DeckManager.Instance.EncounterDiscardDeck.Cards.Link<Card, CardLink>().ToList();
		}
	}

	public List<CardLink> MonsterDiscardDeck
	{
		get
		{
			return DeckManager.Instance.MonsterDiscardDeck.Cards.Link<Card, CardLink>().ToList();
		}
	}
	
	public List<CardLink> EquipmentDiscardDeck
	{
		get
		{
			return DeckManager.Instance.EquipmentDiscardDeck.Cards.Link<Card, CardLink>().ToList();
		}
	}
	
	public List<CardLink> BlessingDiscardDeck
	{
		get
		{
			return DeckManager.Instance.BlessingDiscardDeck.Cards.Link<Card, CardLink>().ToList();
		}
	}
	
	public List<CardLink> CurseDiscardDeck
	{
		get
		{
			return DeckManager.Instance.CurseDiscardDeck.Cards.Link<Card, CardLink>().ToList();
		}
	}

	public List<CardLink> GainDiscardDeck
	{
		get
		{
			// Named for the gain discard pile, but the cards come from DeckManager's
			// SupplyDiscardDeck.
			return DeckManager.Instance.SupplyDiscardDeck.Cards.Link<Card, CardLink>().ToList();
		}
	}

	public List<CardLink> PainDiscardDeck
	{
		get
		{
			return DeckManager.Instance.PainDiscardDeck.Cards.Link<Card, CardLink>().ToList();
		}
	}
	
	public List<CardLink> GenericDiscardDeck
	{
		get
		{
			return DeckManager.Instance.GenericDiscardDeck.Cards.Link<Card, CardLink>().ToList();
		}
	}
	
	public List<CardLink> DisplayContainer
	{
		get
		{
			// Lists the cards in the display container, which DeckManager keeps alongside its
			// decks.
			return DeckManager.Instance.DisplayContainer.Cards.Link<Card, CardLink>().ToList();
		}
	}
}
