public class CardEventOnSpiceApplied : Fentera.CardEvent
{
}
