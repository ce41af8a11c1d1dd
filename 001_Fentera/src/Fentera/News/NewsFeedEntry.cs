namespace Fentera.News
{
    /// <summary>
    /// One item of the news feed: a title and text, and optionally a button that opens a link.
    /// </summary>
    public class NewsFeedEntry
    {
        public string Title;
        public string Contents;
        public string LinkButtonText;
        public string LinkURL;

        /// <summary>
        /// A link needs both an address and a button text.
        /// </summary>
        public bool HasLink()
        {
            return !string.IsNullOrEmpty(LinkURL) && !string.IsNullOrEmpty(LinkButtonText);
        }
    }
}
