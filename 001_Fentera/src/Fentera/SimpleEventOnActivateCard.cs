namespace Fentera
{
    /// <summary>
    /// Follows CardEventOnActivateCard as a card begins to activate; the agent is the card. Failed
    /// triggers are not shown.
    /// </summary>
    public class SimpleEventOnActivateCard : CardEvent
    {
        protected override bool ShowFailedTriggers { get { return false; } }
    }
}
