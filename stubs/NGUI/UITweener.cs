// Stand-in for NGUI's UITweener: a value driven from 0 to 1 over a duration after a delay, each frame in Update.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
    }

    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    public static UITweener current;

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;
    public int tweenGroup;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private bool m_started;
    private float m_startTime;
    private float m_factor;
    private float m_sign = 1f;

    public float amountPerDelta
    {
        get { return (duration > 0f ? 1f / duration : 1000f) * m_sign; }
    }

    public float tweenFactor
    {
        get { return m_factor; }
        set { m_factor = Mathf.Clamp01(value); }
    }

    protected virtual void OnDisable()
    {
        m_started = false;
    }

    protected virtual void Update()
    {
        float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        float time = ignoreTimeScale ? RealTime.time : Time.time;
        if (!m_started)
        {
            m_started = true;
            m_startTime = time + delay;
            delta = 0f;
        }
        if (time < m_startTime)
        {
            return;
        }
        m_factor += amountPerDelta * delta;
        if (style == Style.Loop)
        {
            if (m_factor > 1f)
            {
                m_factor -= Mathf.Floor(m_factor);
            }
        }
        else if (style == Style.PingPong)
        {
            if (m_factor > 1f)
            {
                m_factor = 1f - (m_factor - Mathf.Floor(m_factor));
                m_sign = -m_sign;
            }
            else if (m_factor < 0f)
            {
                m_factor = -m_factor;
                m_factor -= Mathf.Floor(m_factor);
                m_sign = -m_sign;
            }
        }
        if (style == Style.Once && (duration <= 0f || m_factor > 1f || m_factor < 0f))
        {
            m_factor = Mathf.Clamp01(m_factor);
            if (duration <= 0f)
            {
                m_factor = m_sign > 0f ? 1f : 0f;
            }
            Sample(m_factor, true);
            enabled = false;
            UITweener previous = current;
            current = this;
            EventDelegate.Execute(onFinished);
            current = previous;
        }
        else
        {
            Sample(m_factor, false);
        }
    }

    public void Sample(float a_factor, bool a_isFinished)
    {
        float val = Mathf.Clamp01(a_factor);
        switch (method)
        {
            case Method.EaseIn:
                val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
                break;
            case Method.EaseOut:
                val = Mathf.Sin(0.5f * Mathf.PI * val);
                break;
            case Method.EaseInOut:
                val = val - Mathf.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI);
                break;
        }
        // No animation curve reshapes the value in this stub; NGUI's UITweener passes it through
        // its animationCurve before OnUpdate.
        OnUpdate(val, a_isFinished);
    }

    public void Play(bool a_forward)
    {
        m_sign = a_forward ? 1f : -1f;
        // Play only sets the direction and enables the tween in this stub; NGUI's UITweener also
        // runs Update at once, so the first sample lands in the same frame.
        enabled = true;
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    public void Toggle()
    {
        Play(m_sign < 0f);
    }

    public void ResetToBeginning()
    {
        m_started = false;
        m_factor = m_sign < 0f ? 1f : 0f;
        Sample(m_factor, false);
    }

    protected abstract void OnUpdate(float a_factor, bool a_isFinished);
}
