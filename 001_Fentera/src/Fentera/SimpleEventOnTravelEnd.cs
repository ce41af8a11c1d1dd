namespace Fentera
{
    /// <summary>
    /// Fires once a travel has used its fuel and the counter is about to finish the move; it has no
    /// agent. Failed triggers are not shown.
    /// </summary>
    public class SimpleEventOnTravelEnd : CardEvent
    {
        protected override bool ShowFailedTriggers { get { return false; } }
    }
}
