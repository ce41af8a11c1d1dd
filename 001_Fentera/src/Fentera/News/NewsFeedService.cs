/*
 * Fetches the news feed once per request and reports the outcome only through the two events.
 * GetNewsFeedAsync reads the feed address, sets the running flag and starts a coroutine on the
 * shared MonoManager. The coroutine waits for the WWW download, clears the flag, and then either
 * parses the text into a NewsFeed or raises the failure event with a message. Subscribers should
 * be attached before the call, because the result arrives on a later frame through these events
 * and nothing else.
 */
using System.Collections;
using System.IO;
using Fentera.IOC;
using ParadoxNotion.Services;
using UnityEngine;

namespace Fentera.News
{
    /// <summary>
    /// Reads the news feed from the address kept in the player prefs under k_urlKey; without one,
    /// from the feed file in the persistent data folder.
    /// </summary>
    [DependencyService(typeof(INewsFeedService))]
    public class NewsFeedService : INewsFeedService
    {
        public const string k_urlKey = "NewsFeedURL";
        private const string k_defaultFileName = "newsfeed.json";

        public event System.Action<string> OnGetNewsFailedEvent;
        public event System.Action<NewsFeed> OnGetNewsSucceededEvent;

        private bool m_requestRunning;

        /// <summary>
        /// A missing or empty pref falls back to the feed file in the persistent data folder.
        /// Uri.AbsoluteUri turns that path into a file URI, so WWW can read a local file the same
        /// way it reads a web address.
        /// </summary>
        private static string FeedURL
        {
            get
            {
                string url = PlayerPrefs.GetString(k_urlKey, string.Empty);
                if (string.IsNullOrEmpty(url))
                {
                    url = new System.Uri(Path.Combine(Application.persistentDataPath, k_defaultFileName)).AbsoluteUri;
                }
                return url;
            }
        }

        /// <summary>
        /// A request made while one is running is folded into it.
        /// </summary>
        public void GetNewsFeedAsync()
        {
            if (m_requestRunning)
            {
                return;
            }

            m_requestRunning = true;
            // The address is read once here, so changing the pref affects only later requests.
            MonoManager.current.StartCoroutine(DoGetNewsFeed(FeedURL));
        }

        private IEnumerator DoGetNewsFeed(string a_url)
        {
            WWW request = new WWW(a_url);
            yield return request;
            // The flag is cleared before the result is checked, so every outcome (error,
            // unreadable text or success) lets the next GetNewsFeedAsync start a new request.
            m_requestRunning = false;

            if (!string.IsNullOrEmpty(request.error))
            {
                Fail("Could not get the news feed from " + a_url + ": " + request.error);
                yield break;
            }

            NewsFeed newsFeed;
            // Text that downloads fine but does not parse is reported through the same failure
            // event as a download error, with the parser's message appended.
            try
            {
                newsFeed = NewsFeed.FromJson(request.text);
            }
            catch (System.Exception e)
            {
                Fail("Could not read the news feed from " + a_url + ": " + e.Message);
                yield break;
            }

            if (OnGetNewsSucceededEvent != null)
            {
                OnGetNewsSucceededEvent(newsFeed);
            }
        }

        private void Fail(string a_error)
        {
            if (OnGetNewsFailedEvent != null)
            {
                OnGetNewsFailedEvent(a_error);
            }
        }
    }
}
