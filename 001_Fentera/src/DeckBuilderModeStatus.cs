/*
 * Shows a mode's title, its chosen-count against its limit, its ready or not-ready state and its
 * locked state. It refreshes when enabled, and shows or hides itself when the mode raises
 * OnDisplay.
 */
using Fentera;
using UnityEngine;

public class DeckBuilderModeStatus : MonoBehaviour
{
    [SerializeField] private DeckBuilderMode m_deckBuilderMode;

    [SerializeField] private UILabel m_title;
    [SerializeField] private UILabel m_counter;
    [SerializeField] private UILabel m_total;
    [SerializeField] private UITable m_counterTable;
    [SerializeField] private GameObject m_ready;
    [SerializeField] private GameObject m_notReady;

    [SerializeField] private GameObject m_locked;
    [SerializeField] private GameObject m_unlocked;

    private void Awake()
    {
        // Subscribed in Awake rather than OnEnable, so the panel still hears display changes while
        // it is inactive.
        m_deckBuilderMode.OnDisplay += OnModeDisplay;

        Transition visibility = GetComponent<Transition>();
        // Hiding then deactivates the object, so the next show re-enables it and OnEnable
        // refreshes it.
        visibility.DeactivateOnHide = true;
    }

    private void OnEnable()
    {
        RefreshUI();
    }

    private void RefreshUI()
    {
        // Nothing is updated until a Challenge instance exists.
        if (Challenge.Instance != null)
        {
            var isLocked = m_deckBuilderMode.Locked;
            var isReady = m_deckBuilderMode.IsReady;
            
            // While locked, both readiness markers stay hidden.
            m_ready.SetActive(!isLocked && isReady);
            m_notReady.SetActive(!isLocked && !isReady);

            UIUtils.SetLabelText(m_title, m_deckBuilderMode.Title, UIManager.StringLibrary);

            if(isLocked)
            {
                m_locked.SetActive(true);
                m_unlocked.SetActive(false);
            }
            else
            {
                // Produces a count such as 3 of limit 5; the table is repositioned because the
                // label widths change.
                m_counter.text = m_deckBuilderMode.Source.Count.ToString();
                m_total.text = m_deckBuilderMode.CardLimit.ToString();
                m_counterTable.Reposition();
                m_locked.SetActive(false);
                m_unlocked.SetActive(true);
            }


        }
    }

    private void OnModeDisplay(DeckBuilderMode a_mode, bool a_visible)
    {
        var visibility = GetComponent<Transition>();

        if (a_visible)
        {
            // activeSelf is read before SetAutoShow. The panel refreshes here only if it was
            // already active; otherwise OnEnable refreshes it once it becomes active.
            var active = visibility.gameObject.activeSelf;
            visibility.SetAutoShow();
            if(active)
            {
                RefreshUI();
            }
            
        }
        else
        {
            visibility.SetAutoHide();
        }
    }
}
