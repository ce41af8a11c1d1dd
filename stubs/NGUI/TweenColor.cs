// Stand-in for NGUI's TweenColor: tweens the colour of a UIWidget.
using UnityEngine;

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    private UIWidget m_widget;
    private Color m_color = Color.white;

    public Color value
    {
        get
        {
            UIWidget widget = Widget;
            return widget != null ? widget.color : m_color;
        }
        set
        {
            m_color = value;
            UIWidget widget = Widget;
            if (widget != null)
            {
                widget.color = value;
            }
        }
    }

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

    public void SetWidget(UIWidget a_widget)
    {
        m_widget = a_widget;
    }

    protected override void OnUpdate(float a_factor, bool a_isFinished)
    {
        value = Color.Lerp(from, to, a_factor);
    }

    public static TweenColor Begin(GameObject a_go, float a_duration, Color a_color)
    {
        TweenColor tween = a_go.GetComponent<TweenColor>();
        if (tween == null)
        {
            tween = a_go.AddComponent<TweenColor>();
        }
        tween.style = Style.Once;
        tween.delay = 0f;
        tween.duration = a_duration;
        tween.from = tween.value;
        tween.to = a_color;
        tween.PlayForward();
        tween.ResetToBeginning();
        if (a_duration <= 0f)
        {
            tween.Sample(1f, true);
            tween.enabled = false;
        }
        return tween;
    }
}
