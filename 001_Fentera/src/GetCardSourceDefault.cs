using System.Collections.Generic;

/// <summary>
/// Gets cards from the deck a card type belongs to (DeckManager's default container), and makes a card that is not
/// there in that deck.
/// </summary>
public class GetCardSourceDefault : GetCardSource
{
    public override IEnumerable<Card> GetSourceCards(CardType a_cardType)
    {
        CardContainer container = GetBackupContainer(a_cardType);
        return container != null ? container.Cards : new List<Card>();
    }

    public override CardContainer GetBackupContainer(CardType a_cardType)
    {
        return DeckManager.Instance.GetDefaultContainer(a_cardType);
    }
}
