/*
 * Moves a transform between two local positions with GoKit tweens. The positions and the tween
 * time can be set from code as well as the inspector. Show and Hide destroy any running tween
 * before starting a new one and return its duration plus delay. Because the positions are local,
 * the motion follows the parent when it moves.
 */
using UnityEngine;

/// <summary>
/// IMenuTween of a translation animation to one local position
/// </summary>
public class TranslateTweenLocal : IMenuTween
{
    [SerializeField]
    private Transform m_target;

    [SerializeField]
    private float m_initialDelay;

    [SerializeField]
    private Vector3 m_showLocalPos;

    [SerializeField]
    private Vector3 m_hideLocalPos;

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
    /// Write-only; the new time takes effect on the next Show or Hide, not on a running tween.
    /// </summary>
    public float TweenTime
    {
        set { m_tweenTime = value; }
    }

    public Vector3 HideLocalPos
    {
        get { return m_hideLocalPos; }
        set { m_hideLocalPos = value; }
    }

    public Vector3 ShowLocalPos
    {
        get { return m_showLocalPos; }
        set { m_showLocalPos = value; }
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

        // Example: a_delay 0.5 and m_initialDelay 0 with a 0.3 s tween time start the move after
        // 0.5 s and return 0.8.
        float delay = a_delay + m_initialDelay;

        m_currentTween = Go.to(Target, m_tweenTime, new GoTweenConfig()
            .localPosition(m_showLocalPos)
            .setEaseType(m_easeType)
            .setDelay(delay));

        return m_tweenTime + delay;
    }

    public override float Hide()
    {
        if (m_currentTween != null)
        {
            m_currentTween.destroy();
        }

        // Hide always eases with BounceOut, whatever m_easeType holds, and takes no caller delay.
        m_currentTween = Go.to(Target, m_tweenTime, new GoTweenConfig()
            .localPosition(m_hideLocalPos)
            .setEaseType(GoEaseType.BounceOut)
            .setDelay(m_initialDelay));

        float time = m_tweenTime + m_initialDelay;

        return time;
    }

    /// <summary>
    /// Writes the position at once but leaves any running tween alive, so it can still move the
    /// target afterwards.
    /// </summary>
    public override void SnapShow()
    {
        Target.localPosition = m_showLocalPos;
    }

    public override void SnapHide()
    {
        Target.localPosition = m_hideLocalPos;
    }

    public override GoTween currentTween
    {
        get { return m_currentTween; }
    }
}
