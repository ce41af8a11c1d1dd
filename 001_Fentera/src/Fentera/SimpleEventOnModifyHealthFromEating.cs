namespace Fentera
{
    /// <summary>
    /// Follows its card group event; failed triggers are not shown.
    /// </summary>
    public class SimpleEventOnModifyHealthFromEating : CardEvent
    {
        protected override bool ShowFailedTriggers { get { return false; } }
    }
}
