/*
 * Shows a countdown for a timed combat encounter as a fill bar and m:ss text. The display is
 * prepared when the encounter finishes transitioning in. Counting starts when the encounter fires
 * OnStarted, and Update then refreshes the display each frame until time runs out or the encounter
 * completes. Each change of the shown seconds updates the text colour and, near the end, plays a
 * tick effect.
 */
using System;
using UnityEngine;

public class UICombatTimer : MonoBehaviour, ITransitionAwake
{
    [SerializeField]
    UILabel m_label;

    [SerializeField]
    UILabel m_barTimerLabel;

    [SerializeField]
    UISprite m_hourGlass;

    [SerializeField]
    UILabel m_labelHidden;

    [SerializeField]
    UISprite m_fillBG;

    [SerializeField]
    UISprite m_fill;

    [SerializeField]
    UISprite m_blurredBG;

    [SerializeField]
    Transition m_transition;

    [SerializeField]
    Color m_defaultColour;

    [SerializeField]
    Color m_timeOutColour;

    [SerializeField]
    float m_minFill = 0.02f;

    [SerializeField]
    int m_timeOut = 5;

    /// <summary>
    /// m_startTime also acts as the running flag: 0 means idle, and Update counts down only while
    /// it is positive.
    /// </summary>
    float m_startTime;
    float m_duration;

    int m_lastSeconds;

    bool m_hidden;

    /// <summary>
    /// Switches between the full bar view and the single hidden label; both labels get the same
    /// text, so either view shows the current time.
    /// </summary>
    public bool Hidden
    {
        set
        {
            m_hidden = value;
            m_fill.gameObject.SetActive(!m_hidden);
            m_fillBG.gameObject.SetActive(!m_hidden);
            m_label.gameObject.SetActive(!m_hidden);
            m_barTimerLabel.gameObject.SetActive(!m_hidden);
            m_hourGlass.gameObject.SetActive(!m_hidden);
            m_blurredBG.gameObject.SetActive(!m_hidden);

            m_labelHidden.gameObject.SetActive(m_hidden);
        }
    }

    public void Awake()
    {
        m_minFill = Mathf.Clamp01(m_minFill);
        // These handlers stay subscribed for the object's whole lifetime. OnStarted is only heard
        // while the object is enabled, so an encounter that starts while it is disabled never
        // starts the count.
        CombatEncounter.OnTransitionInComplete += OnCombatEncounterTransitionIn;
        CombatEncounter.OnComplete += OnCombatEncounterComplete;
    }

    void OnDestroy()
    {
        CombatEncounter.OnTransitionInComplete -= OnCombatEncounterTransitionIn;
        CombatEncounter.OnComplete -= OnCombatEncounterComplete;
    }

    void OnEnable()
    {
        CombatEncounter.OnStarted += OnCombatEncounterStarted;
    }

    void OnDisable()
    {
        // Clearing the start time stops the count, so re-enabling the object does not resume an
        // old timer.
        m_startTime = 0f;
        CombatEncounter.OnStarted -= OnCombatEncounterStarted;
        m_transition.SetAutoHide(true);
    }

    void Update()
    {
        if (m_startTime > 0f)
        {
            var endTime = m_startTime + m_duration;
            var timeRemaining = endTime - Time.time;

            // The remaining time is rounded up to whole seconds, so with 4.2 s left the label
            // shows 0:05.
            var ts = TimeSpan.FromSeconds(Math.Ceiling(Mathf.Clamp(timeRemaining, 0, timeRemaining)));

            m_labelHidden.text = string.Format("{0:0}:{1:00}", ts.Minutes, ts.Seconds);
            m_barTimerLabel.text = m_labelHidden.text;

            // The remaining fraction is mapped onto the range from m_minFill to 1; with m_minFill
            // 0.02 and half the time left, the fill is 0.5 × 0.98 + 0.02 = 0.51.
            var fillAmount = Mathf.Clamp01(timeRemaining / m_duration) * (1f - m_minFill) + m_minFill;
            m_fill.fillAmount = fillAmount;

            // Uses the Seconds component, so OnTimeChanged fires once for each change of the
            // displayed seconds.
            int secondsRemaining = ts.Seconds;
            if (m_lastSeconds != secondsRemaining)
            {
                // Update callback
                OnTimeChanged(ts);
            }
            m_lastSeconds = secondsRemaining;

            if (fillAmount <= 0.0f)
            {
                m_startTime = 0f;
                m_transition.SetAutoHide(false);
            }
        }
    }

    void OnCombatEncounterTransitionIn(CombatEncounter a_combatEncounter)
    {
        m_duration = a_combatEncounter.Duration;

        // An encounter without a positive duration leaves the labels, fill and transition
        // untouched.
        if (m_duration > 0f)
        {
            var ts = TimeSpan.FromSeconds(m_duration);
            m_labelHidden.text = string.Format("{0:0}:{1:00}", ts.Minutes, ts.Seconds);
            m_labelHidden.color = m_defaultColour;
            m_barTimerLabel.text = m_labelHidden.text;
            m_barTimerLabel.color = m_defaultColour;
            
            var data = a_combatEncounter.GetData();
            m_label.text = data.TimerText.GetValue(data.StringLibrary);

            m_fill.fillAmount = 1f;
            m_transition.SetAutoShow();
        }
    }

    void OnCombatEncounterStarted(CombatEncounter a_combatEncounter)
    {
        m_startTime = Time.time;
    }

    void OnCombatEncounterComplete(CombatEncounter a_combatEncounter)
    {
        m_transition.SetAutoHide(false);
    }

    void OnTimeChanged(TimeSpan a_timeSpan )
    {
        // The time span is already rounded up, so with m_timeOut 5 the timeout colour shows from
        // 0:05 down. The tick plays at each second down to 0:01 but not at 0:00.
        if (a_timeSpan.TotalSeconds <= m_timeOut)
        {
            m_labelHidden.color = m_timeOutColour;
            m_barTimerLabel.color = m_timeOutColour;
            if (a_timeSpan.TotalSeconds >= 1f)
            {
                UIManager.Instance.TriggerEffect("timer_tick");
            }
        }
        else
        {
            m_labelHidden.color = m_defaultColour;
            m_barTimerLabel.color = m_defaultColour;
        }
    }
}
