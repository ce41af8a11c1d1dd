/*
 * Deck builder mode for the equipment deck. It is bound to the player's deck card set, the
 * challenge's equipment card data, and the dungeon's equipment count and rarity rules. GetFilters
 * offers an 'all' filter with the token and new options found among the cards. GetCardIndex sorts
 * by a fixed equipment type order, then by title. The static type helpers are also used by
 * LoadoutDeckBuilderMode.
 */
using System;
using System.Collections.Generic;
using Fentera.Data;

public class EquipmentDeckBuilderMode : BrowserDeckBuilderMode<EquipmentCard>
{
    public override PlayerCardSet CardSet
    {
        get { return Player.Instance.DeckCardSet; }
    }

    public override List<CardData> Source
    {
        get { return Challenge.Instance.PlayerDeckData.EquipmentCardData; }
    }

    public override int CardLimit
    {
        get { return Challenge.Instance.Dungeon.EquipmentCardCount; }
    }

    public override IEnumerable<Dungeon.CardRarityRule> RarityRules
    {
        get { return Challenge.Instance.Dungeon.GetRarityRules(Dungeon.DeckType.Equipment); }
    }

    public override IEnumerable<DeckBuilderFilter> GetFilters(List<Card> a_cards)
    {
        List<DeckBuilderFilter> allSubs = new List<DeckBuilderFilter>();
        List<DeckBuilderFilter> checkSubs = new List<DeckBuilderFilter>();

        GlobalStrings globalVarStrings = GlobalStrings.Instance;
        GlobalStringLibrary globalStringLib = GlobalStringLibrary.Instance;

        DeckBuilderFilter allSub = new DeckBuilderFilter(globalVarStrings.All, globalStringLib);
        allSubs.Add(allSub);

        DeckBuilderTokenFilter tokenSub = new DeckBuilderTokenFilter(globalVarStrings.Token, globalStringLib);
        checkSubs.Add(tokenSub);

        DeckBuilderNewFilter newSub = new DeckBuilderNewFilter(globalVarStrings.New, globalStringLib);
        checkSubs.Add(newSub);

        // Each card is tried against the filters still unmatched. A filter that passes any card
        // moves into allSubs, and the scan stops once no filters remain.
        for (int cardIndex = 0; cardIndex < a_cards.Count && checkSubs.Count > 0; cardIndex++)
        {
            Card card = a_cards[cardIndex];
            
            // Walking backward lets Remove drop the current entry without skipping the next one.
            // It also means New is added before Token when one card passes both, giving [all, new,
            // token].
            for (int filterIndex = checkSubs.Count - 1; filterIndex >= 0; filterIndex--)
            {
                DeckBuilderFilter filter = checkSubs[filterIndex];

                if (filter.Check(card))
                {
                    allSubs.Add(filter);
                    checkSubs.Remove(filter);
                }
            }

            if (checkSubs.Count == 0)
                break;
        }

        // Remove 'all' category if only 'all' filter option is available
        if (allSubs.Count <= 1)
            allSubs.Clear();

        DeckBuilderFilter all = new DeckBuilderFilter(globalVarStrings.All, globalStringLib, allSubs);
        yield return all;

        foreach (DeckBuilderFilter filter in base.GetFilters(a_cards))
            yield return filter;
    }

    protected override int GetCardIndex(Card a_card, List<Card> a_cards)
    {
        // a_card and every entry in a_cards must be an EquipmentCard, because CompareEquipmentType
        // reads their categories without a null check.
        EquipmentCard equipmentCard = a_card as EquipmentCard;
        // Example: inserting a Shield (rank 1) into [Weapon, Helm] passes index 0 (1 vs 0) and
        // returns 1 (1 vs 4).
        for (int i = 0; i < a_cards.Count; i++)
        {
            Card checkCard = a_cards[i];

            // Compare type 
            int compareType = CompareEquipmentType(equipmentCard, checkCard as EquipmentCard);
            if (compareType < 0)
            {
                return i;
            }

            if (compareType == 0)
            {
                // Compare title
                int title = a_card.CachedTitle.CompareTo(checkCard.CachedTitle);
                if (title < 0)
                {
                    return i;
                }
            }
        }

        return a_cards.Count;
    }

    public static int CompareEquipmentType(EquipmentCard a_cardA, EquipmentCard a_cardB)
    {
        int typeA = GetEquipmentOrder(a_cardA.EquipmentCategory);
        int typeB = GetEquipmentOrder(a_cardB.EquipmentCategory);
        return typeA.CompareTo(typeB);
    }

    /// <summary>
    /// Maps each equipment type to its sort rank, from 0 for Weapon to 5 for Ring; any other value
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    public static int GetEquipmentOrder(Equipment.EquipmentType a_equipmentType)
    {
        switch (a_equipmentType)
        {
            case Equipment.EquipmentType.Weapon:
                return 0;
            case Equipment.EquipmentType.Shield:
                return 1;
            case Equipment.EquipmentType.Artifact:
                return 2;
            case Equipment.EquipmentType.Armour:
                return 3;
            case Equipment.EquipmentType.Helm:
                return 4;
            case Equipment.EquipmentType.Ring:
                return 5;
            default:
                throw new ArgumentOutOfRangeException("a_equipmentType", a_equipmentType, null);
        }
    }

    protected override void OnUserModifiedCardSet()
    {
        Challenge.Instance.PlayerDeckData.AutoEquipment = false;
    }
}
