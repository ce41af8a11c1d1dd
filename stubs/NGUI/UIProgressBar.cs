// Stand-in for NGUI's UIProgressBar: a 0..1 value that runs its onChange delegates when it changes.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
    public static UIProgressBar current;

    public UIWidget foregroundWidget;
    public int numberOfSteps;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public System.Action onPressed;

    [SerializeField] protected float m_value = 1f;

    public float value
    {
        get
        {
            if (numberOfSteps > 1)
            {
                return Mathf.Round(m_value * (numberOfSteps - 1)) / (numberOfSteps - 1);
            }
            return m_value;
        }
        set
        {
            float before = this.value;
            m_value = Mathf.Clamp01(value);
            if (before == this.value)
            {
                return;
            }
            // Only a filled sprite foreground follows the value in this stub; NGUI's UIProgressBar
            // also resizes other foreground widgets and moves the thumb.
            UIBasicSprite sprite = foregroundWidget as UIBasicSprite;
            if (sprite != null && sprite.type == UIBasicSprite.Type.Filled)
            {
                sprite.fillAmount = this.value;
            }
            if (current == null)
            {
                current = this;
                EventDelegate.Execute(onChange);
                current = null;
            }
        }
    }

    protected virtual void OnPress(bool a_isPressed)
    {
        if (a_isPressed && onPressed != null)
        {
            onPressed();
        }
    }
}
