namespace Fentera
{
    /// <summary>
    /// Follows its card group event; failed triggers are not shown.
    /// </summary>
    public class SimpleEventOnModifyHealthFromStarving : CardEvent
    {
        protected override bool ShowFailedTriggers { get { return false; } }
    }
}
