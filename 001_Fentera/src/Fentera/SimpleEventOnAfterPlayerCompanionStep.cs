namespace Fentera
{
    /// <summary>
    /// Follows the companion's step on the map; failed triggers are not shown.
    /// </summary>
    public class SimpleEventOnAfterPlayerCompanionStep : CardEvent
    {
        protected override bool ShowFailedTriggers { get { return false; } }
    }
}
