/*
 * Deck builder mode for the encounter deck. It binds the browser to the player's deck card set,
 * the challenge's encounter card data, and the dungeon's encounter card count and rarity rules.
 * GetFilters puts an 'all' filter first, whose sub-filters are the token and new options found
 * among the cards. GetCardIndex returns the position that keeps the list sorted: unseen cards
 * first, then token cards, then Platinum rarity, then title.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EncounterDeckBuilderMode : BrowserDeckBuilderMode<EncounterCard>
{
    public override PlayerCardSet CardSet
    {
        get { return Player.Instance.DeckCardSet; }
    }

    public override List<Fentera.Data.CardData> Source
    {
        get { return Challenge.Instance.PlayerDeckData.EncounterCardData; }
    }

    public override int CardLimit
    {
        get { return Challenge.Instance.Dungeon.EncounterCardCount; }
    }

    public override IEnumerable<Dungeon.CardRarityRule> RarityRules
    {
        get { return Challenge.Instance.Dungeon.GetRarityRules(Dungeon.DeckType.Encounter); }
    }

    /// <summary>
    /// This is an iterator, so the filters are built only when the result is enumerated.
    /// </summary>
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

        // The token and new options are kept, in that order, only where CardListHasFilter reports
        // them for the given cards.
        for (int i = 0; i < checkSubs.Count; i++)
        {
            DeckBuilderFilter filter = checkSubs[i];

            if (CardListHasFilter(filter, a_cards))
                allSubs.Add(filter);
        }

        // Remove 'all' category if only 'all' filter option is available
        if (allSubs.Count <= 1)
            allSubs.Clear();

        // Its base OnCheck accepts every card, so Check on it never reaches allSubs; the list is
        // carried only as its SubFilters.
        DeckBuilderFilter all = new DeckBuilderFilter(globalVarStrings.All, globalStringLib, allSubs);
        yield return all;

        foreach (DeckBuilderFilter filter in base.GetFilters(a_cards))
            yield return filter;
    }

    protected override void OnUserModifiedCardSet()
    {
        Challenge.Instance.PlayerDeckData.AutoEncounter = false;
    }

    /// <summary>
    /// Returns the first index whose card should come after a_card, or the count if a_card should
    /// be appended. a_cards is expected to be sorted by the same rules already.
    /// </summary>
    protected override int GetCardIndex(Card a_card, List<Card> a_cards)
    {
        int length = a_cards.Count;
        for (int i = 0; i < length; i++)
        {
            Card checkCard = a_cards[i];

            // Compare new
            int compareNew = Card.IsSeen(a_card, ProfileManager.Instance.Profile).CompareTo(Card.IsSeen(checkCard, ProfileManager.Instance.Profile));
            // bool.CompareTo puts false before true, so an unseen card goes ahead of a seen one.
            // For example, unseen against seen gives false.CompareTo(true) = -1, which returns i.
            if (compareNew < 0)
                return i;
            if (compareNew == 0)
            {
                // Compare token
                TokenAppearance aToken = a_card.GetTokenAppearance();
                TokenAppearance bToken = checkCard.GetTokenAppearance();
                bool aTokened = aToken != null;
                bool bTokened = bToken != null;
                int compareToken = aTokened.CompareTo(bTokened);
                // Here the order is reversed: a token card (true) against one without a token
                // gives 1, so token cards come first.
                if (compareToken > 0)
                    return i;
                if (compareToken == 0)
                {
                    // Compare rarity
                    CardRarity aRarity = a_card.Rarity;
                    CardRarity bRarity = checkCard.Rarity;
                    if (aRarity == bRarity)
                    {
                        // Compare title
                        int title = a_card.CachedTitle.CompareTo(checkCard.CachedTitle);
                        if (title < 0)
                        {
                            return i;
                        }
                    }
                    else
                    {
                        // When the rarities differ, only a Platinum card is placed ahead; any
                        // other pair of rarities keeps scanning.
                        if (aRarity == CardRarity.Platinum)
                        {
                            return i;
                        }
                    }
                }
            }
        }
        return length;
    }
}
