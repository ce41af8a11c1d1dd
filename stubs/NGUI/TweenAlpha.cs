// Stand-in for NGUI's TweenAlpha: tweens the alpha of a UIRect.
using UnityEngine;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    private UIRect m_rect;

    public float value
    {
        get
        {
            UIRect rect = Rect;
            return rect != null ? rect.alpha : 1f;
        }
        set
        {
            UIRect rect = Rect;
            if (rect != null)
            {
                rect.alpha = value;
            }
        }
    }

    private UIRect Rect
    {
        get
        {
            if (m_rect == null)
            {
                m_rect = GetComponent<UIRect>();
            }
            return m_rect;
        }
    }

    public void SetRect(UIRect a_rect)
    {
        m_rect = a_rect;
    }

    protected override void OnUpdate(float a_factor, bool a_isFinished)
    {
        value = Mathf.Lerp(from, to, a_factor);
    }
}
