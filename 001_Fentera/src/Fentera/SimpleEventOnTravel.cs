namespace Fentera
{
    /// <summary>
    /// Fires when the player's counter sets off for a slot, before any fuel is used; it has no
    /// agent. Failed triggers are not shown.
    /// </summary>
    public class SimpleEventOnTravel : CardEvent
    {
        protected override bool ShowFailedTriggers { get { return false; } }
    }
}
