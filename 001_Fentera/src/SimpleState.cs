using System;
using UnityEngine;

/// <summary>
/// A state run by a SimpleStateMachine or SimpleStackStateMachine. Entering runs TransitionIn and
/// leaving runs TransitionOut; a state that animates overrides them and calls the base once its
/// transition is done, which then calls OnEnter or OnExit and lets the machine go on. While the
/// state is active the machine calls OnUpdate every frame.
/// </summary>
public class SimpleState : MonoBehaviour
{
    private bool m_transitioning = false;
    private Action m_onTransitionComplete = null;

    /// <summary>
    /// True from the start of a transition in or out until its base call.
    /// </summary>
    public bool Transitioning
    {
        get { return m_transitioning; }
    }

    protected virtual void Awake()
    {
    }

    /// <summary>
    /// Ends the transition in and enters the state.
    /// </summary>
    protected virtual void TransitionIn()
    {
        if (!m_transitioning)
        {
            return;
        }

        m_transitioning = false;
        OnEnter();
        CompleteTransition();
    }

    /// <summary>
    /// Ends the transition out and exits the state.
    /// </summary>
    protected virtual void TransitionOut()
    {
        if (!m_transitioning)
        {
            return;
        }

        m_transitioning = false;
        OnExit();
        CompleteTransition();
    }

    protected virtual void OnEnter()
    {
    }

    protected virtual void OnExit()
    {
    }

    protected virtual void OnUpdate()
    {
    }

    internal void BeginTransitionIn(Action a_onComplete)
    {
        m_transitioning = true;
        m_onTransitionComplete = a_onComplete;
        TransitionIn();
    }

    internal void BeginTransitionOut(Action a_onComplete)
    {
        m_transitioning = true;
        m_onTransitionComplete = a_onComplete;
        TransitionOut();
    }

    internal void UpdateState()
    {
        OnUpdate();
    }

    private void CompleteTransition()
    {
        Action onComplete = m_onTransitionComplete;
        m_onTransitionComplete = null;
        if (onComplete != null)
        {
            onComplete();
        }
    }
}
