/// <summary>
/// The card that CardContainer.GetCard drew: the container it was drawn for, and the container it
/// actually sits in (the refill deck when it came from there).
/// </summary>
public class DrawCardInfo
{
    public Card Card;
    public CardContainer Container;
    public CardContainer SourceContainer;

    public DrawCardInfo(Card a_card, CardContainer a_container, CardContainer a_sourceContainer)
    {
        Card = a_card;
        Container = a_container;
        SourceContainer = a_sourceContainer;
    }
}
