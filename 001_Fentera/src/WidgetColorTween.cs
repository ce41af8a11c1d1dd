/*
 * Tints a UIWidget between a show color and a hide color. Each Show or Hide builds a GoKit config
 * carrying a new UIWidgetColorTweenProperty, which takes the widget's present color as its start.
 * The widget is the assigned one or, if none, the UIWidget on this GameObject. Any running tween
 * is destroyed first, in the snap methods too, so an old tween cannot overwrite a new color.
 */
using UnityEngine;

/// <summary>
/// This modifies the color of a UIWidget.
/// </summary>

public class WidgetColorTween : IMenuTween
{
    [SerializeField]
    private UIWidget m_widget;

    [SerializeField]
    private float m_initialDelay;

    [SerializeField]
    private Color m_showColor;

    [SerializeField]
    private Color m_hideColor;

    [SerializeField]
    private GoEaseType m_easeType;

    [SerializeField]
    private float m_tweenTime = 0.3f;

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

    public Color ShowColor
    {
        get { return m_showColor; }
        set { m_showColor = value; }
    }

    public Color HideColor
    {
        get { return m_hideColor; }
        set { m_hideColor = value; }
    }

    /// <summary>
    /// Falls back to the UIWidget on this GameObject when none is assigned, and keeps it.
    /// </summary>
    private UIWidget Widget
    {
        get
        {
            if (m_widget == null)
            {
                m_widget = GetComponent<UIWidget>();
            }
            return m_widget;
        }
    }

    public override float Show(float a_delay)
    {
        if (m_currentTween != null)
        {
            m_currentTween.destroy();
        }

        // Example: a_delay 0.4 and m_initialDelay 0.1 give a 0.5 s start delay; with the default
        // 0.3 s tween Show returns 0.8.
        float delay = a_delay + m_initialDelay;

        GoTweenConfig goConfig = new GoTweenConfig()
            .setEaseType(m_easeType)
            .setDelay(delay);

        // A fresh property per call means the fade starts from whatever color the widget has now,
        // even partway through an earlier fade.
        goConfig.addTweenProperty(new UIWidgetColorTweenProperty(m_showColor));
        m_currentTween = Go.to(Widget, m_tweenTime, goConfig);

        return m_tweenTime + delay;
    }

    public override float Hide()
    {
        if (m_currentTween != null)
        {
            m_currentTween.destroy();
        }

        GoTweenConfig goConfig = new GoTweenConfig()
            .setEaseType(m_easeType)
            .setDelay(m_initialDelay);

        // Hide takes no caller delay, so only m_initialDelay counts towards the returned time.
        goConfig.addTweenProperty(new UIWidgetColorTweenProperty(m_hideColor));
        m_currentTween = Go.to(Widget, m_tweenTime, goConfig);

        float time = m_tweenTime + m_initialDelay;
        return time;
    }

    public override void SnapShow()
    {
        // Without destroying the tween, a still-running one would keep writing its color over the
        // snapped value.
        if (m_currentTween != null)
        {
            m_currentTween.destroy();
        }

        Widget.color = m_showColor;
    }

    public override void SnapHide()
    {
        if (m_currentTween != null)
        {
            m_currentTween.destroy();
        }

        Widget.color = m_hideColor;
    }

    public override GoTween currentTween
    {
        get { return m_currentTween; }
    }
}
