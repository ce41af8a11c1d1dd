namespace Fentera
{
    /// <summary>
    /// Follows CardEventPostCombat once a combat is over, before its stats are added to the
    /// challenge's; it has no agent. Failed triggers are not shown.
    /// </summary>
    public class SimpleEventPostCombat : CardEvent
    {
        protected override bool ShowFailedTriggers { get { return false; } }
    }
}
