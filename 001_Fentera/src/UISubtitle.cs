/*
 * Mirrors the shared subtitle feed from UI2D into this menu's label while the menu's transition is
 * shown. Awake subscribes once to the transition's show and hide events, and the m_awake flag
 * makes repeated calls harmless. On menu show it subscribes to subtitle events and, if a subtitle
 * is already running, shows itself right away. On menu hide it unsubscribes and auto-hides.
 */
using UnityEngine;

public class UISubtitle : MonoBehaviour, ITransitionAwake
{
    [SerializeField]
    private Transition m_transition = null;
    [SerializeField]
    private UILabel m_label = null;

    private bool m_awake = false;
    
    public void Awake()
    {
        if (!m_awake)
        {
            m_transition.OnMenuShow += OnMenuShow;
            m_transition.OnMenuHide += OnMenuHide;
            m_awake = true;
        }
    }

    private void OnMenuShow(Transition a_transition)
    {
        var subtitle = UI2D.Instance.Subtitle;
        subtitle.OnShow += OnSubtitleShow;
        subtitle.OnHide += OnSubtitleHide;
        subtitle.OnUpdateText += OnUpdateText;
        // Catches up on a subtitle that started before this menu subscribed, which would otherwise
        // stay hidden until the next one.
        if (subtitle.SubtitleInProgress)
        {
            OnSubtitleShow();
        }
    }

    private void OnMenuHide(Transition a_transition)
    {
        var subtitle = UI2D.Instance.Subtitle;
        subtitle.OnShow -= OnSubtitleShow;
        subtitle.OnHide -= OnSubtitleHide;
        subtitle.OnUpdateText -= OnUpdateText;
        OnSubtitleHide();
    }

    private void OnSubtitleShow()
    {
        m_transition.SetAutoShow();
        UI2D.Instance.Subtitle.UpdateText();
    }

    private void OnSubtitleHide()
    {
        m_transition.SetAutoHide(false);
    }

    private void OnUpdateText(string a_text)
    {
        m_label.text = a_text;
    }
}
