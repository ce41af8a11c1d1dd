/*
 * Scrolls a material's main texture offset between a show and a hide value. It tweens the
 * mainTextureOffset property of the material held by MaterialInstanceRef through GoKit's generic
 * property tween. Show and Hide destroy any running tween before starting a new one and return its
 * duration plus delay. The snap methods write the offset at once, but only when a material is
 * present.
 */
using UnityEngine;

/// <summary>
/// Perform a tween on the material offset
/// </summary>
public class UVOffsetTween : IMenuTween
{
    [SerializeField]
    private MaterialInstanceRef m_materialInstanceRef;

    /// <summary>
    /// Show and Hide share this delay; ShowDelay and HideDelay both read and write it.
    /// </summary>
    [SerializeField]
    protected float m_initialDelay;

    [SerializeField]
    private Vector2 m_showOffset;

    [SerializeField]
    private Vector2 m_hideOffset;

    [SerializeField]
    protected float tweenTime = 0.3f;

    [SerializeField]
    protected GoEaseType easeType = GoEaseType.BounceOut;

    private GoTween m_currentTween;

    public override float ShowDelay
    {
        get { return m_initialDelay; }
        set { m_initialDelay = value; }
    }

    public override float HideDelay
    {
        get { return m_initialDelay; }
        set { m_initialDelay = value; }
    }

    public override float Show(float a_delay)
    {
        if (m_currentTween != null)
        {
            m_currentTween.destroy();
        }

        float delay = a_delay + m_initialDelay;

        // The property name is looked up on the material by GoKit. Example: a_delay 0.2 with
        // m_initialDelay 0 returns 0.2 plus the default 0.3, 0.5.
        m_currentTween = Go.to(m_materialInstanceRef.MaterialInstance, tweenTime, new GoTweenConfig()
            .vector2Prop("mainTextureOffset", m_showOffset) // defines what properties should be tweened
            .setEaseType(easeType)
            .setDelay(delay)
        );

        return tweenTime + delay;
    }

    public override float Hide()
    {
        if (m_currentTween != null)
        {
            m_currentTween.destroy();
        }

        // Hide takes no caller delay, so only m_initialDelay counts towards the returned time.
        m_currentTween = Go.to(m_materialInstanceRef.MaterialInstance, tweenTime, new GoTweenConfig()
            .vector2Prop("mainTextureOffset", m_hideOffset)
            .setEaseType(easeType)
            .setDelay(m_initialDelay)
        );

        float time = tweenTime + m_initialDelay;

        return time;
    }

    public override void SnapShow()
    {
        // Skipped when the reference has no material yet, leaving the offset as it is.
        if (m_materialInstanceRef.MaterialInstance != null)
        {
            m_materialInstanceRef.MaterialInstance.mainTextureOffset = m_showOffset;
        }
    }

    public override void SnapHide()
    {
        if (m_materialInstanceRef.MaterialInstance != null)
        {
            m_materialInstanceRef.MaterialInstance.mainTextureOffset = m_hideOffset;
        }
    }

    public override GoTween currentTween
    {
        get { return m_currentTween; }
    }
}
