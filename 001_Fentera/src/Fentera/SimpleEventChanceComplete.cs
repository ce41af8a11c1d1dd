namespace Fentera
{
    /// <summary>
    /// Follows CardEventChanceComplete; the agent is the chosen card. Failed triggers are not shown.
    /// </summary>
    public class SimpleEventChanceComplete : CardEvent
    {
        protected override bool ShowFailedTriggers { get { return false; } }
    }
}
