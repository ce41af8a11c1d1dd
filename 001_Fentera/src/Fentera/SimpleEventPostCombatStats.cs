namespace Fentera
{
    /// <summary>
    /// Fires once the stats of a finished combat are added to the challenge's; it has no agent.
    /// Failed triggers are not shown.
    /// </summary>
    public class SimpleEventPostCombatStats : CardEvent
    {
        protected override bool ShowFailedTriggers { get { return false; } }
    }
}
