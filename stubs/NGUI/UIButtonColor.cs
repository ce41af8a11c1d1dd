// Stand-in for NGUI's UIButtonColor: tints a target widget by button state (normal, hover, pressed, disabled).
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled,
    }

    public GameObject tweenTarget;
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public Color disabledColor = Color.grey;
    public float duration = 0.2f;

    protected State m_state = State.Normal;
    protected Color m_defaultColor = Color.white;
    private bool m_initDone;

    public State state
    {
        get { return m_state; }
        set { SetState(value, false); }
    }

    public Color defaultColor
    {
        get
        {
            Init();
            return m_defaultColor;
        }
        set
        {
            Init();
            m_defaultColor = value;
        }
    }

    public virtual bool isEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    protected void Init()
    {
        if (m_initDone)
        {
            return;
        }
        m_initDone = true;
        if (tweenTarget == null)
        {
            tweenTarget = gameObject;
        }
        // Only a UIWidget's colour is read as the default in this stub; NGUI's UIButtonColor can
        // also take it from a Renderer's material or a Light.
        UIWidget widget = tweenTarget.GetComponent<UIWidget>();
        if (widget != null)
        {
            m_defaultColor = widget.color;
        }
    }

    protected virtual void Awake()
    {
        Init();
    }

    protected virtual void OnDisable()
    {
        if (m_initDone && tweenTarget != null)
        {
            SetState(State.Normal, true);
        }
    }

    protected virtual void OnHover(bool a_isOver)
    {
        if (isEnabled)
        {
            SetState(a_isOver ? State.Hover : State.Normal, false);
        }
    }

    protected virtual void OnPress(bool a_isPressed)
    {
        if (isEnabled)
        {
            SetState(a_isPressed ? State.Pressed : State.Normal, false);
        }
    }

    public virtual void SetState(State a_state, bool immediate)
    {
        Init();
        m_state = a_state;
        UpdateColor(immediate);
    }

    public void UpdateColor(bool a_instant)
    {
        Init();
        if (tweenTarget == null)
        {
            return;
        }
        Color target;
        switch (m_state)
        {
            case State.Hover: target = hover; break;
            case State.Pressed: target = pressed; break;
            case State.Disabled: target = disabledColor; break;
            default: target = m_defaultColor; break;
        }
        if (!a_instant)
        {
            TweenColor.Begin(tweenTarget, duration, target);
            return;
        }
        TweenColor tween = tweenTarget.GetComponent<TweenColor>();
        if (tween != null)
        {
            tween.enabled = false;
        }
        // An instant change writes only a UIWidget's colour in this stub; NGUI's UIButtonColor can
        // also tint a Renderer's material or a Light.
        UIWidget widget = tweenTarget.GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.color = target;
        }
    }
}
