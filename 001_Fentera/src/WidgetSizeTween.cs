/*
 * Resizes a UIWidget between a show size and a hide size. Depending on m_type it tweens both
 * dimensions, only the width or only the height. Show and Hide destroy any running tween, then
 * build a GoKit config with a Vector2 "size" property or an int "width" or "height" property, and
 * return duration plus delay. The snap methods also destroy the running tween before writing the
 * size directly, so it cannot overwrite them.
 */
using System;
using UnityEngine;

/// <summary>
/// This modifies the size of a UIWidget.
/// </summary>

public class WidgetSizeTween : IMenuTween
{
    /// <summary>
    /// Chooses which dimensions change; the others keep whatever value the widget already has.
    /// </summary>
    public enum Type
    {
        WidthAndHeight,
        Width,
        Height
    }

    [SerializeField]
    private UIWidget m_widget;

    [SerializeField]
    private WidgetSizeTween.Type m_type;

    [SerializeField]
    private float m_initialDelay;

    /// <summary>
    /// x is the width and y the height; the single-axis modes read only the matching component.
    /// </summary>
    [SerializeField]
    private Vector2 m_showSize;

    [SerializeField]
    private Vector2 m_hideSize;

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

        // Example: a_delay 0 and m_initialDelay 0.25 with the default 0.3 s tween return 0.55.
        float delay = a_delay + m_initialDelay;

        GoTweenConfig goConfig = new GoTweenConfig()
            .setEaseType(m_easeType)
            .setDelay(delay);

        switch (m_type)
        {
            case Type.WidthAndHeight:
                goConfig.vector2Prop("size", m_showSize);
                break;
            case Type.Width:
                // The cast truncates toward zero, so a width of 120.9 becomes 120.
                goConfig.intProp("width", (int)m_showSize.x);
                break;
            case Type.Height:
                goConfig.intProp("height", (int)m_showSize.y);
                break;
            default:
                // Reached only when m_type holds a value outside the enum, such as one cast from
                // an int.
                throw new ArgumentOutOfRangeException();
        }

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

        // Mirrors Show with the hide size, but without the caller's delay.
        switch (m_type)
        {
            case Type.WidthAndHeight:
                goConfig.vector2Prop("size", m_hideSize);
                break;
            case Type.Width:
                goConfig.intProp("width", (int)m_hideSize.x);
                break;
            case Type.Height:
                goConfig.intProp("height", (int)m_hideSize.y);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        m_currentTween = Go.to(Widget, m_tweenTime, goConfig);

        float time = m_tweenTime + m_initialDelay;
        return time;
    }

    public override void SnapShow()
    {
        if (m_currentTween != null)
        {
            // Stops a running resize so it cannot undo the size written below.
            m_currentTween.destroy();
        }

        switch (m_type)
        {
            case Type.WidthAndHeight:
                // Both dimensions are written at once in this mode, taken from the show size.
                Widget.size = m_showSize;
                break;
            case Type.Width:
                Widget.width = (int)m_showSize.x;
                break;
            case Type.Height:
                Widget.height = (int)m_showSize.y;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public override void SnapHide()
    {
        if (m_currentTween != null)
        {
            m_currentTween.destroy();
        }

        switch (m_type)
        {
            case Type.WidthAndHeight:
                Widget.size = m_hideSize;
                break;
            case Type.Width:
                Widget.width = (int)m_hideSize.x;
                break;
            case Type.Height:
                Widget.height = (int)m_hideSize.y;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public override GoTween currentTween
    {
        get { return m_currentTween; }
    }
}
