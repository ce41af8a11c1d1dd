namespace Fentera
{
    /// <summary>
    /// Fires each time the map regains focus, while its selection is blocked; it has no agent.
    /// Failed triggers are not shown.
    /// </summary>
    public class SimpleEventOnMapFocus : CardEvent
    {
        protected override bool ShowFailedTriggers { get { return false; } }
    }
}
