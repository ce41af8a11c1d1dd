/*
 * Deck builder mode for the loadout card set. It uses the challenge's loadout card data and the
 * dungeon's loadout count and rarity rules, and turns the stockpile off. GetCardIndex keeps the
 * list sorted by card kind, then by equipment type for equipment cards, then by title.
 */
using System;
using System.Collections.Generic;

public class LoadoutDeckBuilderMode : BrowserDeckBuilderMode<Card>
{
    public override PlayerCardSet CardSet
    {
        get { return Player.Instance.LoadoutCardSet; }
    }

    public override List<Fentera.Data.CardData> Source
    {
        get { return Challenge.Instance.PlayerDeckData.LoadoutCardData; }
    }

    public override int CardLimit
    {
        get { return Challenge.Instance.Dungeon.LoadoutCardCount; }
    }

    public override IEnumerable<Dungeon.CardRarityRule> RarityRules
    {
        get { return Challenge.Instance.Dungeon.GetRarityRules(Dungeon.DeckType.Loadout); }
    }

    public override bool UseStockpile
    {
        get { return false; }
    }

    protected override void OnUserModifiedCardSet()
    {
        Challenge.Instance.PlayerDeckData.AutoLoadout = false;
    }

    /// <summary>
    /// Returns the first index whose card should come after a_card, or the count if a_card should
    /// be appended.
    /// </summary>
    protected override int GetCardIndex(Card a_card, List<Card> a_cards)
    {
        int length = a_cards.Count;
        for (int i = 0; i < length; i++)
        {
            Card checkCard = a_cards[i];

            // Compare type 
            int compareType = CompareCardType(a_card, checkCard);
            if (compareType < 0)
            {
                return i;
            }

            if (compareType == 0)
            {
                // Equipment cards are compared by EquipmentDeckBuilderMode's type order first.
                // When a_card's equipment type ranks later, continue skips the title test and the
                // scan goes on.
                EquipmentCard equipmentCard = a_card as EquipmentCard;
                if (equipmentCard != null)
                {
                    int equipmentType = EquipmentDeckBuilderMode.CompareEquipmentType(equipmentCard, checkCard as EquipmentCard);
                    if (equipmentType < 0)
                    {
                        return i;
                    }
                    if (equipmentType > 0)
                    {
                        continue;
                    }
                }

                // Compare title
                int title = a_card.CachedTitle.CompareTo(checkCard.CachedTitle);
                if (title < 0)
                {
                    return i;
                }
            }
        }

        return length;
    }

    private int CompareCardType(Card a_cardA, Card a_cardB)
    {
        int typeA = GetCardTypeOrder(a_cardA.GetType());
        int typeB = GetCardTypeOrder(a_cardB.GetType());
        return typeA.CompareTo(typeB);
    }

    /// <summary>
    /// Because of IsAssignableFrom, subclasses get the rank of the class they derive from. The
    /// checks run in order, so the first match wins: Fortune 0, Equipment 1, Modifier 2, anything
    /// else 3.
    /// </summary>
    private int GetCardTypeOrder(Type a_type)
    {
        if (typeof(FortuneCard).IsAssignableFrom(a_type))
        {
            return 0;
        }
        if (typeof(EquipmentCard).IsAssignableFrom(a_type))
        {
            return 1;
        }
        if (typeof(ModifierCard).IsAssignableFrom(a_type))
        {
            return 2;    
        }
        return 3;
    }
}
