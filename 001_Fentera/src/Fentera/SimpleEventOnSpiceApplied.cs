namespace Fentera
{
    /// <summary>
    /// Follows CardEventOnSpiceApplied; the agent is the applied spice. Failed triggers are not
    /// shown.
    /// </summary>
    public class SimpleEventOnSpiceApplied : CardEvent
    {
        protected override bool ShowFailedTriggers { get { return false; } }
    }
}
