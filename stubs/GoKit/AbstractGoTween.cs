// Stand-in for GoKit's AbstractGoTween: the tween clock (delay, iterations, loop type), its state and completion handler.
using System;

public abstract class AbstractGoTween
{
    private readonly float m_delay;
    private readonly int m_iterations;
    private readonly GoLoopType m_loopType;
    private Action<AbstractGoTween> m_onComplete;
    private float m_elapsed;
    private bool m_didBegin;

    protected AbstractGoTween(float a_duration, GoTweenConfig a_config)
    {
        duration = a_duration;
        m_delay = a_config.delay;
        m_iterations = a_config.iterations;
        m_loopType = a_config.loopType;
        m_onComplete = a_config.onCompleteHandler;
        autoRemoveOnComplete = true;
        state = GoTweenState.Running;
    }

    /// <summary>
    /// Nothing here ever sets Paused, although GoKit's tweens can be paused with pause() and
    /// resumed with play().
    /// </summary>
    public GoTweenState state { get; private set; }

    public float duration { get; private set; }

    public bool autoRemoveOnComplete { get; set; }

    public void setOnCompleteHandler(Action<AbstractGoTween> a_onComplete)
    {
        m_onComplete = a_onComplete;
    }

    public void destroy()
    {
        state = GoTweenState.Destroyed;
    }

    internal void update(float a_deltaTime)
    {
        if (state != GoTweenState.Running)
        {
            return;
        }
        m_elapsed += a_deltaTime;
        float time = m_elapsed - m_delay;
        if (time < 0f)
        {
            return;
        }
        if (!m_didBegin)
        {
            m_didBegin = true;
            onBegin();
        }
        if (m_iterations < 0 && duration > 0f && time >= 2f * duration)
        {
            float wrap = 2f * duration * MathF.Floor(time / (2f * duration));
            m_elapsed -= wrap;
            time -= wrap;
        }
        bool done = m_iterations >= 0 && time >= duration * m_iterations;
        long iteration = duration > 0f ? (long)(time / duration) : 0;
        float local = time - iteration * duration;
        if (done)
        {
            iteration = Math.Max(m_iterations - 1, 0);
            local = duration;
        }
        if (m_loopType == GoLoopType.PingPong && iteration % 2 == 1)
        {
            local = duration - local;
        }
        tickProperties(MathF.Max(0f, MathF.Min(local, duration)));
        if (done && state == GoTweenState.Running)
        {
            state = GoTweenState.Complete;
            if (m_onComplete != null)
            {
                m_onComplete(this);
            }
        }
    }

    protected abstract void onBegin();

    protected abstract void tickProperties(float a_time);
}
