namespace Fentera.News
{
    /// <summary>
    /// Fetches the news feed. GetNewsFeedAsync returns at once; one of the two events is raised
    /// when the feed has arrived or could not be had.
    /// </summary>
    public interface INewsFeedService
    {
        event System.Action<string> OnGetNewsFailedEvent;
        event System.Action<NewsFeed> OnGetNewsSucceededEvent;

        void GetNewsFeedAsync();
    }
}
