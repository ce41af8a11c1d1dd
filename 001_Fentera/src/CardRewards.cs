/*
 * Applies card rewards to the player's card sets, with each reward holding three entry lists that
 * add, remove or unpin cards, each aimed at the deck, loadout or customisation set. ApplyReward
 * works through the adds first, then the removes, then the unpins. A removal also strips the
 * card's id from every saved challenge deck in the current profile. GetCards yields the reward
 * cards in the same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Fentera.Data;
using UnityEngine;

using Random = UnityEngine.Random;

[Serializable]
public class CardRewards : ICardHolder
{
	public enum TargetType
	{
		Deck,
		Loadout,
		Customisation
	}
	[Serializable]
	public class Entry
	{
		public TargetType Target;

		[SerializeField]
		CardLink CardLink = new CardLink();

		/// <summary>
		/// Reads and writes go through the serialized link rather than a stored card reference.
		/// </summary>
		public Card Card
		{
			get { return CardLink.Resolve(); }
			set { CardLink.Set(value); }
		}
	}

	public List<Entry> Add = new List<Entry>();
	public List<Entry> Remove = new List<Entry>();
	public List<Entry> Unpin = new List<Entry>();

	/// <summary>
	/// Counts the entries in all three lists, so a card listed twice counts twice.
	/// </summary>
	public int TotalRewards
	{
		get
		{
			return Add.Count + Remove.Count + Unpin.Count;
		}
	}

	public static void ApplyRewards (IEnumerable<CardRewards> a_rewards)
	{
		foreach (CardRewards reward in a_rewards)
		{
			ApplyReward(reward);
		}
	}

	/// <summary>
	/// Adds are done before removes, so a reward that both adds and removes the same id ends with
	/// that card removed. Adds pass addToDeck false.
	/// </summary>
	public static void ApplyReward (CardRewards a_rewards)
	{
		for (int i = 0; i < a_rewards.Add.Count; i++)
		{
			var addEntry = a_rewards.Add[i];
			PlayerCardSet cardSet = GetTargetCardSet(addEntry.Target);
			cardSet.AddCard(addEntry.Card, addToDeck: false);
		}


		for (int i = 0; i < a_rewards.Remove.Count; i++)
		{
			var removeEntry = a_rewards.Remove[i];
			PlayerCardSet cardSet = GetTargetCardSet(removeEntry.Target);
			CardData cardData = removeEntry.Card.CardData;
			// Matches on the card-data Id rather than the instance, so only the first card with
			// that id in the set is removed. If none is found, the set is left as is, but the
			// challenge cleanup below still runs.
			Card cardToRemove = cardSet.Cards.FirstOrDefault(c => c.CardData.Id == cardData.Id);
			if (cardToRemove != null)
			{
				cardSet.RemoveCard(cardToRemove);
			}

			//Remove card id's from challenge sets
			ProfileData profileData = ProfileManager.Instance.Profile;

			for (int challengeIndex = 0; challengeIndex < profileData.ChallengeData.Count; challengeIndex++)
			{
				ChallengeData challengeData = profileData.ChallengeData[challengeIndex];
				// A loadout removal cleans only each challenge's loadout list. A deck or
				// customisation removal cleans the equipment, companion and encounter lists.
				if (removeEntry.Target == TargetType.Loadout)
				{
					RemoveFromChallengeSet(challengeData.PlayerDeckData.LoadoutCardData, cardData.Id);
				}
				else
				{
					RemoveFromChallengeSet(challengeData.PlayerDeckData.EquipmentCardData, cardData.Id);
					RemoveFromChallengeSet(challengeData.PlayerDeckData.CompanionCardData, cardData.Id);
					RemoveFromChallengeSet(challengeData.PlayerDeckData.EncounterCardData, cardData.Id);
				}
			}
		}

		for (int i = 0; i < a_rewards.Unpin.Count; i++)
		{
			var unpinEntry = a_rewards.Unpin[i];
			PlayerCardSet cardSet = GetTargetCardSet(unpinEntry.Target);
			// Only a card that is still pinned matches. If none matches, nothing changes.
			Card cardToUnpin = cardSet.Cards.FirstOrDefault(c => c.CardData.Id == unpinEntry.Card.CardData.Id && c.CardData.Pinned);
			if (cardToUnpin != null)
			{
				cardToUnpin.CardData.Pinned = false;
			}
		}
	}

	/// <summary>
	/// Removes just the first entry with the given Id, so duplicate ids in a challenge list need
	/// one removal each.
	/// </summary>
	static void RemoveFromChallengeSet (List<CardData> cardSet, string Id)
	{
		CardData cardToRemove = cardSet.FirstOrDefault(c => c.Id == Id);
		if (cardToRemove != null)
		{
			cardSet.Remove(cardToRemove);
		}
	}

	public static PlayerCardSet GetTargetCardSet (TargetType a_targetType)
	{
		switch (a_targetType)
		{
			case TargetType.Deck: return Player.Instance.DeckCardSet;
			case TargetType.Loadout: return Player.Instance.LoadoutCardSet;
			case TargetType.Customisation: return Player.Instance.CustomisationCardSet;
			// An enum value outside the three listed cases throws instead of returning null.
			default: throw new ArgumentOutOfRangeException("a_targetType", a_targetType, null);
		}
	}

	/// <summary>
	/// Cards are yielded lazily, in Add, Remove and Unpin order.
	/// </summary>
	public IEnumerable<Card> GetCards()
	{
		for (int i = 0; i < Add.Count; i++)
		{
			yield return Add[i].Card;
		}
		for (int i = 0; i < Remove.Count; i++)
		{
			yield return Remove[i].Card;
		}
		for (int i = 0; i < Unpin.Count; i++)
		{
			yield return Unpin[i].Card;
		}
	}
}
