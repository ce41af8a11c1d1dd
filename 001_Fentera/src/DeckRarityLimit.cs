using System.Collections.Generic;
using Fentera.Data;

/// <summary>
/// One rarity rule of a dungeon deck, checked before a card of that rarity goes into the deck.
/// </summary>
public class DeckRarityLimit : IDeckRequirement
{
    private Dungeon.CardRarityRule m_rule;

    public DeckRarityLimit(Dungeon.CardRarityRule a_rule)
    {
        m_rule = a_rule;
    }

    /// <summary>
    /// Brimstone cards name the brimstone limit; every other rarity names the platinum one.
    /// </summary>
    public IStringLibraryReader FailureText
    {
        get
        {
            if (DeckBuilder.Instance == null)
            {
                return null;
            }
            return m_rule.Rarity == CardRarity.Brimstone ? DeckBuilder.Instance.BrimstoneLimitReachedText : DeckBuilder.Instance.PlatinumLimitReachedText;
        }
    }

    public object[] FailureTextParams
    {
        get { return new object[] { m_rule.Limit }; }
    }

    /// <summary>
    /// Whether one more card of a_rarity fits a_source under the rule read as a_type. Either way
    /// the rule caps the deck at Limit cards of its rarity (Required asks for exactly Limit, so it
    /// never allows more). Rules for another rarity, and disabled rules (negative Limit), always
    /// pass. Example: Limit 2 with two platinum cards in the deck fails a third.
    /// </summary>
    public bool Check(List<CardData> a_source, Dungeon.RarityType a_type, CardRarity a_rarity)
    {
        if (m_rule.Rarity != a_rarity || m_rule.Limit < 0)
        {
            return true;
        }

        Dungeon.CardRarityRule rule = m_rule;
        rule.Requirement = Dungeon.RarityType.Limited;

        // The card being checked is counted in, so a full deck has no room for it.
        int count = DeckBuilderMode.TallyRarityRequirements(a_source, rule);
        return DeckBuilderMode.ValidateRarityRule(rule, count + 1);
    }
}
