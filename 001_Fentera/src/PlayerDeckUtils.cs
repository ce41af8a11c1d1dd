/*
 * Keeps a player's saved deck lists (lists of CardData) in step with the live cards, builds
 * recommended decks for a challenge and dungeon, and prunes saved entries that fail deck
 * requirements. RecommendDeck runs the companion recommendation first, then the encounter,
 * equipment and loadout generators, and sets each Auto flag from whether its generator returned
 * any card. Pruning runs in three steps: GetInvalidationSource pairs a saved list with the card
 * prefabs looked up by Id, GetInvalidationData gathers the failing entries for each source, and
 * ApplyInvalidationData then removes them by InstanceId. The failing entries are gathered into
 * lists before removal, so no list is changed while it is being checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fentera.Data;
using UnityEngine;


[System.Serializable]
public class PlayerDeckUtils
{
	/// <summary>
	/// Pairs a saved CardData list with the prefab found for each entry, index for index.
	/// </summary>
	public class InvalidationSource
	{
		public List<CardData> CardData;
		public List<Card> CardPool;

		public InvalidationSource(List<CardData> a_cardData, List<Card> a_cardPool)
		{
			CardData = a_cardData;
			CardPool = a_cardPool;
		}
	}

	/// <summary>
	/// The entries of Source.CardData that failed a requirement and are to be removed.
	/// </summary>
	public class InvalidationData
	{
		public InvalidationSource Source;
		public List<CardData> CardData;

		public InvalidationData(InvalidationSource a_source, List<CardData> a_cardData)
		{
			Source = a_source;
			CardData = a_cardData;
		}
	}

	/// <summary>
	/// Appends without checking for duplicates.
	/// </summary>
	public static void AddCardData(CardData a_cardData, List<CardData> a_list)
	{
		a_list.Add(a_cardData);
	}

    /// <summary>
    /// Matches by InstanceId, not by reference. First throws InvalidOperationException when no
    /// entry matches, so the data must still be in the list. Only the first match is removed.
    /// </summary>
    public static void RemoveCardData (CardData a_cardData, List<CardData> a_list)
    {
        CardData cardData = a_list.First(c => c.InstanceId == a_cardData.InstanceId);
        a_list.Remove(cardData);
    }

	/// <summary>
	/// Replaces each saved entry with the live card's CardData when a card with the same InstanceId
	/// exists. Entries with no live match keep their old data. The list's length and order never
	/// change.
	/// </summary>
	public static void RefreshDeckData(List<CardData> a_deckData, PlayerCardSet a_cardSet)
	{
		for (int i = 0, cardDataCount = a_deckData.Count; i < cardDataCount; i++)
		{
			string id = a_deckData[i].InstanceId;
			Card card = a_cardSet.Cards.FirstOrDefault(c => c.CardData.InstanceId == id);
			if (card != null)
			{
				a_deckData[i] = card.CardData;
			}
		}
	}

    public static void RecommendDeck (ProfileData a_profileData, PlayerDeckData a_data, Challenge a_challenge, Dungeon a_dungeon, List<Card> a_deckSourceCards, List<Card> a_loadoutSourceCards)
    {
        // The companion step runs first because it also prunes the other saved lists against
        // companion requirements, before their generators run.
        RecommendCompanion(a_profileData, a_data, a_challenge, a_dungeon, a_deckSourceCards);

        var encounterGenerator = new DeckGenerator<EncounterCard>.Data
		{
			Title = "Encounter",
			ProfileData = a_profileData,
			SourceCards = a_deckSourceCards,
            DeckData = a_data.EncounterCardData,
			DeckLimit = a_dungeon.EncounterCardCount,
            DeckRecommendationConfig = a_challenge.RecommendedDeckConfig,
			RarityRules = a_dungeon.GetRarityRules(Dungeon.DeckType.Encounter).ToList()
		};
		RecommendedDeckGenerator<EncounterCard> encounterRecommendation = new RecommendedDeckGenerator<EncounterCard>(encounterGenerator);
		List<Card> encounters = encounterRecommendation.Generate();
		// The flag records only whether the generator produced any card, not whether the deck
		// limit was reached.
		a_data.AutoEncounter = encounters.Count > 0;

        var equipmentGenerator = new DeckGenerator<EquipmentCard>.Data
		{
			Title = "Equipment",
			ProfileData = a_profileData,
            SourceCards = a_deckSourceCards,
            DeckData = a_data.EquipmentCardData,
			DeckLimit = a_dungeon.EquipmentCardCount,
            DeckRecommendationConfig = a_challenge.RecommendedDeckConfig,
			RarityRules = a_dungeon.GetRarityRules(Dungeon.DeckType.Equipment).ToList()
		};
		RecommendedDeckGenerator<EquipmentCard> equipmentRecommendation = new RecommendedDeckGenerator<EquipmentCard>(equipmentGenerator);
		List<Card> equipment = equipmentRecommendation.Generate();
		a_data.AutoEquipment = equipment.Count > 0;

        // The loadout uses its own source cards and the challenge's loadout config, unlike the
        // deck types, which share the deck sources and RecommendedDeckConfig.
        var loadoutGenerator = new DeckGenerator<Card>.Data
		{
			Title = "Loadout",
			ProfileData = a_profileData,
            SourceCards = a_loadoutSourceCards,
            DeckData = a_data.LoadoutCardData,
			DeckLimit = a_dungeon.LoadoutCardCount,
            DeckRecommendationConfig = a_challenge.RecommendedLoadoutConfig,
			RarityRules = a_dungeon.GetRarityRules(Dungeon.DeckType.Loadout).ToList()
		};
		RecommendedDeckGenerator<Card> loadoutRecommendation = new RecommendedDeckGenerator<Card>(loadoutGenerator);
        List<Card> loadout = loadoutRecommendation.Generate();
		a_data.AutoLoadout = loadout.Count > 0;
    }

    private static void RecommendCompanion (
        ProfileData a_profileData,
        PlayerDeckData a_data,
        Challenge a_challenge,
        Dungeon a_dungeon,
        List<Card> a_sourceCards)
    {
        // Optional and Required both allow one companion. Every other requirement type gives a
        // limit of 0.
        int deckLimit = 0;
        switch (a_dungeon.CompanionRequirement)
        {
            case Dungeon.CompanionRequirementType.Optional:
            case Dungeon.CompanionRequirementType.Required:
                deckLimit = 1;
                break;
            default:
                deckLimit = 0;
                break;
        }
        var companionGenerator = new DeckGenerator<CompanionCard>.Data
		{
			Title = "Companion",
			ProfileData = a_profileData,
			SourceCards = a_sourceCards,
			DeckData = a_data.CompanionCardData,
			DeckLimit = deckLimit,
            DeckRecommendationConfig = a_challenge.RecommendedDeckConfig,
			RarityRules = Enumerable.Empty<Dungeon.CardRarityRule>().ToList()
		};
		RecommendedDeckGenerator<CompanionCard> companionRecommendation = new RecommendedDeckGenerator<CompanionCard>(companionGenerator);
        List<Card> companions = companionRecommendation.Generate();
		a_data.AutoCompanion = companions.Count > 0;

        // Empty saved lists give a null source and are left out, so only non-empty lists are
        // checked.
        List<InvalidationSource> invalidationSources = new List<InvalidationSource>();

        InvalidationSource encounterSource = GetInvalidationSource(a_data.EncounterCardData);
        if (encounterSource != null)
        {
			invalidationSources.Add(encounterSource);
        }

        InvalidationSource equipmentSource = GetInvalidationSource(a_data.EquipmentCardData);
        if (equipmentSource != null)
        {
			invalidationSources.Add(equipmentSource);
        }

        InvalidationSource loadoutSource = GetInvalidationSource(a_data.LoadoutCardData);
        if (loadoutSource != null)
        {
			invalidationSources.Add(loadoutSource);
        }

        // Null rarity rules mean only each card's companion requirement is checked here.
        List<InvalidationData> invalidationData = GetInvalidationData(a_data.CompanionCardData, invalidationSources, null);

        ApplyInvalidationData(invalidationData);
    }

    /// <summary>
    /// Returns the first requirement the card fails, checking rarity rules in order and then its
    /// companion requirement. Null means it passed everything. Null rules or a card with no
    /// companion requirement skip that step.
    /// </summary>
    public static IDeckRequirement CheckRequirements (Card a_card, List<CardData> a_source, IEnumerable<Dungeon.CardRarityRule> a_rarityRules)
    {
        if (a_rarityRules != null)
        {
            foreach (Dungeon.CardRarityRule rarityRule in a_rarityRules)
            {
                var rarityLimit = new DeckRarityLimit(rarityRule);
                // The rule is checked against the whole source list, which can include the card
                // being checked.
                if (!rarityLimit.Check(a_source, Dungeon.RarityType.Limited, a_card.Rarity))
                {
                    return rarityLimit;
                }
            }
        }

        CompanionCardRequirement requirement = a_card.CompanionCardRequirement;
        if (requirement != null)
        {
            if (!requirement.Check(a_card))
            {
                return requirement;
            }
        }

        return null;
    }


    /// <summary>
    /// Returns null for an empty list so callers can skip it.
    /// </summary>
    static InvalidationSource GetInvalidationSource (List<CardData> a_source)
    {
        List<Card> cardPool = new List<Card>();
        for (int i = 0; i < a_source.Count; i++)
        {
            var cardData = a_source[i];
            Card cardPrefab = null;

            // The prefab is looked up by the data's Id, so entries sharing an Id get the same
            // prefab.
            cardPrefab = AssetManager.Instance.Cards.GetById(cardData.Id);

            cardPool.Add(cardPrefab);
        }

        if (cardPool.Count > 0)
        {
            return new InvalidationSource(a_source, cardPool);
        }

        return null;
    }

    public static bool ContainsCard (List<CardData> a_cardData, Card a_card)
    {
        // Matches on InstanceId, so two copies of the same card id are still told apart.
        for (int i = 0, cardDataCount = a_cardData.Count; i < cardDataCount; i++)
        {
			CardData data = a_cardData[i];
            if (a_card.CardData.InstanceId == data.InstanceId)
            {
                return true;
            }
        }

        return false;
    }

    public static List<InvalidationData> GetInvalidationData (
        List<CardData> a_source,
        List<InvalidationSource> a_invalidationSources,
        IEnumerable<Dungeon.CardRarityRule> a_rarityRules)
    {
        var result = new List<InvalidationData>();

        for (int i = 0; i < a_invalidationSources.Count; i++)
        {
            InvalidationSource invalidationSource = a_invalidationSources[i];
            // Collecting into a list before anything is removed keeps the lazy enumeration below
            // from running over a list that is being changed.
            List<CardData> invalidationData = new List<CardData>();
            foreach (var cardData in GetInvalidCardData(invalidationSource, a_rarityRules))
            {
                invalidationData.Add(cardData);
            }

            // Sources with no failing entries are left out of the result.
            if (invalidationData.Count > 0)
            {
                result.Add(new InvalidationData(invalidationSource, invalidationData));
            }
        }

        return result;
    }

    /// <summary>
    /// Lazy: each entry is checked against the current list only when enumerated. Every failing
    /// entry is yielded, not just the first.
    /// </summary>
    static IEnumerable<CardData> GetInvalidCardData (InvalidationSource a_source, IEnumerable<Dungeon.CardRarityRule> a_rarityRules)
    {
        for (int i = 0; i < a_source.CardData.Count;)
        {
            CardData cardData = a_source.CardData[i];
            Card cardPrefab = null;

            cardPrefab = AssetManager.Instance.Cards.GetById(cardData.Id);

            IDeckRequirement failedRequirement = CheckRequirements(cardPrefab, a_source.CardData, a_rarityRules);
            if (failedRequirement != null)
            {
                yield return cardData;
            }

            ++i;
        }
    }

    /// <summary>
    /// Removal goes by InstanceId into the source's own list, so the saved deck data passed in
    /// earlier is changed in place.
    /// </summary>
    public static void ApplyInvalidationData (List<InvalidationData> a_invalidationData)
    {
        for (int i = 0; i < a_invalidationData.Count; i++)
        {
            InvalidationData data = a_invalidationData[i];
            for (int invalidCardIndex = 0; invalidCardIndex < data.CardData.Count; invalidCardIndex++)
            {
                CardData invalidCardData = data.CardData[invalidCardIndex];
                RemoveCardData(invalidCardData, data.Source.CardData);
            }
        }
    }
}
