namespace Fentera
{
    /// <summary>
    /// Follows CardEventChanceSetup once the chance cards are dealt, before they are shuffled; it has
    /// no agent. Failed triggers are not shown.
    /// </summary>
    public class SimpleEventChanceSetup : CardEvent
    {
        protected override bool ShowFailedTriggers { get { return false; } }
    }
}
