/*
 * Moves a transform between the world positions of two marker transforms with GoKit tweens. Show
 * and Hide first destroy any running tween, so two tweens never fight over the position. They
 * return the tween time plus its delay so the caller can wait for the slowest tween. The snap
 * methods write the position at once without tweening.
 */
using UnityEngine;

/// <summary>
/// IMenuTween of a translation animation to one world position
/// </summary>
public class TranslateToTween : IMenuTween
{
    [SerializeField]
    private Transform m_target;

    [SerializeField]
    private float m_initialDelay;

    [SerializeField]
    private Transform m_show;

    [SerializeField]
    private Transform m_hide;

    [SerializeField]
    private float m_tweenTime = 0.3f;

    [SerializeField]
    private GoEaseType m_easeType = GoEaseType.BounceOut;

    private GoTween m_currentTween;

    public override float ShowDelay
    {
        get { return m_initialDelay; }
        set { m_initialDelay = value; }
    }

    /// <summary>
    /// Show and Hide share one delay field, so setting either changes both.
    /// </summary>
    public override float HideDelay
    {
        get { return m_initialDelay; }
        set { m_initialDelay = value; }
    }

    /// <summary>
    /// Falls back to this component's own transform when no target is assigned, and keeps that
    /// choice.
    /// </summary>
    private Transform Target
    {
        get
        {
            if (m_target == null)
            {
                m_target = this.transform;
            }
            return m_target;
        }
    }

    public override float Show(float a_delay)
    {    
        if (m_currentTween != null)
        {
            m_currentTween.destroy();
        }

        // Example: a_delay 0.2 with m_initialDelay 0.1 gives a 0.3 s start delay; with the default
        // 0.3 s tween time Show returns 0.6.
        float delay = a_delay + m_initialDelay;

        m_currentTween = Go.to(Target, m_tweenTime, new GoTweenConfig()
            .position(m_show.position)
            .setEaseType(m_easeType)
            .setDelay(delay)
        );

        return m_tweenTime + delay;
    }

    public override float Hide()
    {
        if (m_currentTween != null)
        {
            m_currentTween.destroy();
        }

        // The marker position is read as a value here, so moving the marker later does not
        // redirect a running tween. Hide always eases with BounceOut; m_easeType only applies to
        // Show.
        m_currentTween = Go.to(Target, m_tweenTime, new GoTweenConfig()
            .position(m_hide.position)
            .setEaseType(GoEaseType.BounceOut)
            .setDelay(m_initialDelay)
        );

        // Hide takes no caller delay, so only m_initialDelay counts towards the returned time.
        return m_tweenTime + m_initialDelay;
    }

    public override void SnapShow()
    {
        Target.position = m_show.position;
    }

    public override void SnapHide()
    {
        Target.position = m_hide.position;
    }

    public override GoTween currentTween
    {
        get { return m_currentTween; }
    }
}
