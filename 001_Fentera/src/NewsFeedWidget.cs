/*
 * Rotating news panel. On enable it clears itself and asks the news service for a feed, then
 * cycles through the entries on a timer, showing title, contents and an optional link button.
 * Service events are subscribed in OnEnable and removed in OnDisable. A failed fetch or an empty
 * feed blanks the panel.
 */
using UnityEngine;

public class NewsFeedWidget : MonoBehaviour
{
    [SerializeField]
    float m_entryDisplayTimeSeconds = 10f;

    [SerializeField]
    UILabel m_titleLabel;

    [SerializeField]
    UILabel m_contentsLabel;

    [SerializeField]
    UISelectable m_linkButtonUISelectable;

    [SerializeField]
    UILabel m_linkButtonLabel0;

    [SerializeField]
    UILabel m_linkButtonLabel1;

    Fentera.News.NewsFeed m_newsFeed;
    Fentera.News.NewsFeedEntry m_currentEntry;
    int m_currentNewsEntryIndex;
    float m_timeUntilNextEntry;

    /// <summary>
    /// Counts down each frame. When it reaches zero, the timer restarts at the configured display
    /// time and the next entry shows.
    /// </summary>
    void Update()
    {
        m_timeUntilNextEntry -= Time.deltaTime;
        if (m_timeUntilNextEntry <= 0f)
        {
            m_timeUntilNextEntry = m_entryDisplayTimeSeconds;
            DisplayNextNewsEntry();
        }
    }

    void OnEnable()
    {
        var service = Fentera.IOC.PlatformDependencyServiceLocator.Get<Fentera.News.INewsFeedService>();
        service.OnGetNewsFailedEvent += OnFailedEvent;
        service.OnGetNewsSucceededEvent += OnSuccessEvent;

        m_linkButtonUISelectable.SelectAction += OnLinkButtonPressed;

        DisableDisplay();

        m_timeUntilNextEntry = m_entryDisplayTimeSeconds;
        UpdateNews();
    }

    void OnDisable()
    {
        var service = Fentera.IOC.PlatformDependencyServiceLocator.Get<Fentera.News.INewsFeedService>();
        service.OnGetNewsFailedEvent -= OnFailedEvent;
        service.OnGetNewsSucceededEvent -= OnSuccessEvent;

        m_linkButtonUISelectable.SelectAction -= OnLinkButtonPressed;
    }

    void OnFailedEvent(string a_error)
    {
        Debug.LogError(a_error);
        DisableDisplay();
    }

    /// <summary>
    /// A new feed restarts from the first entry and shows it at once, without resetting the
    /// countdown.
    /// </summary>
    void OnSuccessEvent(Fentera.News.NewsFeed a_newsFeed)
    {
        m_newsFeed = a_newsFeed;

        m_currentNewsEntryIndex = 0;
        DisplayNextNewsEntry();
    }

    void UpdateNews()
    {
        var service = Fentera.IOC.PlatformDependencyServiceLocator.Get<Fentera.News.INewsFeedService>();
        service.GetNewsFeedAsync();
    }

    /// <summary>
    /// The index names the entry to show next. Out-of-range values wrap to 0, so with 3 entries the
    /// sequence is 0, 1, 2, 0. The increment after display sets up the following call.
    /// </summary>
    void DisplayNextNewsEntry()
    {
        if (m_newsFeed == null ||
            m_newsFeed.Entries == null ||
            m_newsFeed.Entries.Length == 0)
        {
            DisableDisplay();
            return;
        }

        if (m_currentNewsEntryIndex < 0)
        {
            m_currentNewsEntryIndex = 0;
        }

        if (m_currentNewsEntryIndex >= m_newsFeed.Entries.Length)
        {
            m_currentNewsEntryIndex = 0;
        }

        m_currentEntry = m_newsFeed.Entries[m_currentNewsEntryIndex];

        m_titleLabel.text = m_currentEntry.Title;
        m_contentsLabel.text = m_currentEntry.Contents;

        // Both button labels get the same text, and the button is hidden when the entry has no
        // link.
        if (m_currentEntry.HasLink())
        {
            m_linkButtonLabel0.text = m_currentEntry.LinkButtonText;
            m_linkButtonLabel1.text = m_currentEntry.LinkButtonText;
            m_linkButtonUISelectable.gameObject.SetActive(true);
        }
        else
        {
            m_linkButtonUISelectable.gameObject.SetActive(false);
        }

        EnableDisplay();

        ++m_currentNewsEntryIndex;
    }

    void EnableDisplay()
    {
        m_titleLabel.enabled = true;
        m_contentsLabel.enabled = true;
    }

    void DisableDisplay()
    {
        m_titleLabel.text = string.Empty;
        m_contentsLabel.text = string.Empty;
        m_titleLabel.enabled = false;
        m_contentsLabel.enabled = false;
        m_linkButtonUISelectable.gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the link of the entry last displayed. Does nothing when no entry has been shown yet or
    /// when that entry has no link.
    /// </summary>
    void OnLinkButtonPressed(UISelectable a_uiSelectable)
    {
        if (m_currentEntry == null || !m_currentEntry.HasLink())
        {
            return;
        }

        Application.OpenURL(m_currentEntry.LinkURL);
    }
}
