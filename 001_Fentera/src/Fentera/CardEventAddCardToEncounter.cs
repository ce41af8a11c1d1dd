namespace Fentera
{
    /// <summary>
    /// Card event that hides failed triggers and otherwise behaves like CardEvent.
    /// </summary>
    public class CardEventAddCardToEncounter : CardEvent {
        protected override bool ShowFailedTriggers { get { return false; } }
    }
}
