/*
 * Plays a UI sound effect through UIManager when its menu is shown and another when it is hidden,
 * acting as a menu tween with no animation of its own. Show stamps the current Game.RealTime and
 * starts a countdown of the passed delay plus ShowDelay. Update burns that countdown down and
 * fires the show effect once. Hide clears any pending show effect and plays the hide effect at
 * once.
 */
using UnityEngine;

/// <summary>
/// Attach to a fullscreen object.
/// </summary>
public class TransitionAudio : IMenuTween
{
    [SerializeField] private string m_showEffect;
    [SerializeField] private string m_hideEffect;
    [SerializeField] private float m_showDelay;
    [SerializeField] private float m_hideDelay;

    private float m_timer;
    /// <summary>
    /// -1 means no show effect is pending; Update only counts down while the stamp is above it.
    /// </summary>
    private float m_time = -1.0f;

    public override float ShowDelay
    {
        get { return m_showDelay; }
        set { m_showDelay = value; }
    }
    public override float HideDelay
    {
        get { return m_hideDelay; }
        set { m_hideDelay = value; }
    }

    public override float Show(float a_delay)
    {
        m_time = Game.RealTime;
        m_timer = a_delay + ShowDelay;
        return m_timer;
    }

    public override float Hide()
    {
        m_time = -1.0f;
        TriggerEffect(m_hideEffect);
        return 0.0f;
    }

    public override void SnapShow()
    {

    }

    public override void SnapHide()
    {

    }

    public override GoTween currentTween
    {
        get { return null; }
    }

    private void Update()
    {
        if (m_time > -1.0f)
        {
            // The stamp is moved to the present each frame, so the countdown loses only the time
            // since the last frame.
            float delta = Game.RealTime - m_time;
            m_timer -= delta;
            m_time = Game.RealTime;
            if (m_timer <= 0.0f)
            {
                TriggerEffect(m_showEffect);
                m_time = -1.0f;
            }
        }
    }

    private void TriggerEffect(string a_effect)
    {
        UIManager.Instance.TriggerEffect(a_effect);
    }
}
