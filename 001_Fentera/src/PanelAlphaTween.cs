using UnityEngine;

/// <summary>
/// Fades a UIPanel's alpha between its show and hide values.
/// </summary>
public class PanelAlphaTween : IMenuTween
{
    [SerializeField]
    private UIPanel m_panel;

    [SerializeField]
    private float m_initialDelay;

    [SerializeField]
    private float m_showAlpha = 1.0f;

    [SerializeField]
    private float m_hideAlpha = 0.0f;

    [SerializeField]
    private GoEaseType m_easeType = GoEaseType.Linear;

    [SerializeField]
    private float m_tweenTime = 0.3f;

    private GoTween m_currentTween;

    public override float ShowDelay
    {
        get { return m_initialDelay; }
        set { m_initialDelay = value; }
    }

    /// <summary>
    /// Show and hide share one delay field, so setting either sets both.
    /// </summary>
    public override float HideDelay
    {
        get { return m_initialDelay; }
        set { m_initialDelay = value; }
    }

    private UIPanel Panel
    {
        get
        {
            // Falls back to a UIPanel on this GameObject and keeps it for later calls.
            if (m_panel == null)
            {
                m_panel = GetComponent<UIPanel>();
            }
            return m_panel;
        }
    }

    /// <summary>
    /// Shows with no delay but the tween's own.
    /// </summary>
    public float Show()
    {
        return Show(0.0f);
    }

    public override float Show(float a_delay)
    {
        float delay = a_delay + m_initialDelay;
        StartTween(m_showAlpha, delay);
        return m_tweenTime + delay;
    }

    public override float Hide()
    {
        StartTween(m_hideAlpha, m_initialDelay);
        return m_tweenTime + m_initialDelay;
    }

    public override void SnapShow()
    {
        DestroyTween();
        Panel.alpha = m_showAlpha;
    }

    public override void SnapHide()
    {
        DestroyTween();
        Panel.alpha = m_hideAlpha;
    }

    public override GoTween currentTween
    {
        get { return m_currentTween; }
    }

    private void StartTween(float a_alpha, float a_delay)
    {
        // The running tween is destroyed first so the two do not fight over the alpha.
        DestroyTween();

        GoTweenConfig goConfig = new GoTweenConfig()
            .setEaseType(m_easeType)
            .setDelay(a_delay);

        goConfig.addTweenProperty(new UIPanelAlphaTweenProperty(a_alpha));
        m_currentTween = Go.to(Panel, m_tweenTime, goConfig);
    }

    private void DestroyTween()
    {
        if (m_currentTween != null)
        {
            m_currentTween.destroy();
            m_currentTween = null;
        }
    }
}
