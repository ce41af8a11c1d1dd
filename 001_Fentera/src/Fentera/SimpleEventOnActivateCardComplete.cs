namespace Fentera
{
    /// <summary>
    /// Fires once a card has finished activating; the agent is the card. Failed triggers are not
    /// shown.
    /// </summary>
    public class SimpleEventOnActivateCardComplete : CardEvent
    {
        protected override bool ShowFailedTriggers { get { return false; } }
    }
}
