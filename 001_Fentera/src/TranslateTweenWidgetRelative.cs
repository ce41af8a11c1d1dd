/*
 * Slides this transform between a fixed local show position and a hide position. The hide position
 * is offset from the show position by fractions of a UIWidget's width and height, so the hide
 * distance scales with the widget. Show and Hide destroy any running tween before starting a new
 * one and return its duration plus delay. The snap methods write the same positions at once.
 */
using UnityEngine;

/// <summary>
/// Tween this local pos relative to widget size
/// </summary>
public class TranslateTweenWidgetRelative : IMenuTween
{
    [SerializeField]
    private UIWidget m_widget;

    [SerializeField]
    private float m_initialDelay;

    [SerializeField]
    private Vector3 m_showLocalPos;

    /// <summary>
    /// Fractions of the widget size, not pixels: (-1, 0) puts the hidden position one full widget
    /// width to the left of the show position.
    /// </summary>
    [SerializeField]
    private Vector2 m_hideRelativeOffset;

    [SerializeField]
    private float tweenTime = 0.3f;

    [SerializeField]
    private GoEaseType m_easeType = GoEaseType.BounceOut;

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

    /// <summary>
    /// Exposed as Vector3 but stored as Vector2, so a z set here is dropped.
    /// </summary>
    public Vector3 HideRelativeOffset
    {
        get { return m_hideRelativeOffset; }
        set { m_hideRelativeOffset = value; }
    }

    public Vector3 ShowLocalPos
    {
        get { return m_showLocalPos; }
        set { m_showLocalPos = value; }
    }

    /// <summary>
    /// No fallback lookup: Hide and SnapHide read this widget's size, so it must be assigned before
    /// either runs.
    /// </summary>
    public UIWidget Widget
    {
        get
        {
            return m_widget;
        }
    }

    public override float Show(float a_delay)
    {
        if (m_currentTween != null)
        {
            m_currentTween.destroy();
        }

        float delay = a_delay + m_initialDelay;

        m_currentTween = Go.to(transform, tweenTime, new GoTweenConfig()
            .localPosition(m_showLocalPos)
            .setEaseType(m_easeType)
            .setDelay(delay));

        return tweenTime + delay;
    }

    public override float Hide()
    {
        if (m_currentTween != null)
        {
            m_currentTween.destroy();
        }

        // The widget size is read when Hide starts; resizing the widget during the tween does not
        // move its end point.
        m_currentTween = Go.to(transform, tweenTime, new GoTweenConfig()
            .localPosition(PosFromOffset(m_widget, m_showLocalPos, m_hideRelativeOffset))
            .setEaseType(m_easeType)
            .setDelay(m_initialDelay));

        float time = tweenTime + m_initialDelay;

        return time;
    }

    /// <summary>
    /// The Vector2 origin drops the show position's z, so the result has z 0. Example: offset (0,
    /// -1.5) on a 200 by 100 widget with origin (0, 40) gives (0, -110).
    /// </summary>
    private Vector3 PosFromOffset(UIWidget a_widget, Vector2 a_origin, Vector2 a_relativeOffset)
    {
        float posX = a_relativeOffset.x * (float)a_widget.width;
        float posY = a_relativeOffset.y * (float)a_widget.height;

        return a_origin + new Vector2(posX, posY);
    }

    public override void SnapShow()
    {
        transform.localPosition = m_showLocalPos;
    }

    public override void SnapHide()
    {
        transform.localPosition = PosFromOffset(m_widget, m_showLocalPos, m_hideRelativeOffset);
    }

    public override GoTween currentTween
    {
        get { return m_currentTween; }
    }
}
