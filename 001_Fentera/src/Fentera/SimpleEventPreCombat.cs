namespace Fentera
{
    /// <summary>
    /// Follows CardEventPreCombat as a combat is about to start; it has no agent. Failed triggers
    /// are not shown.
    /// </summary>
    public class SimpleEventPreCombat : CardEvent
    {
        protected override bool ShowFailedTriggers { get { return false; } }
    }
}
