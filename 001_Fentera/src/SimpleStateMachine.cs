using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs one state of type T at a time. The states are the T components on this object and its
/// children. Switching lets the active state transition out before the next one transitions in;
/// asking again during the switch replaces the state to go to.
/// </summary>
public class SimpleStateMachine<T> : MonoBehaviour where T : SimpleState
{
    private List<T> m_states = null;
    private T m_activeState = null;
    private T m_pendingState = null;
    private bool m_leaving = false;

    public List<T> States
    {
        get
        {
            if (m_states == null)
            {
                m_states = new List<T>(GetComponentsInChildren<T>(true));
            }
            return m_states;
        }
    }

    public T ActiveState
    {
        get { return m_activeState; }
    }

    public void SetActiveState<TState>() where TState : T
    {
        T state = FindState<TState>();
        if (state == null)
        {
            Debug.LogError(GetType().Name + ": no state " + typeof(TState).Name);
            return;
        }

        m_pendingState = state;

        if (m_leaving)
        {
            return;
        }

        if (m_activeState == null)
        {
            EnterPending();
            return;
        }

        m_leaving = true;
        m_activeState.BeginTransitionOut(OnActiveStateLeft);
    }

    private void OnActiveStateLeft()
    {
        m_leaving = false;
        EnterPending();
    }

    private void EnterPending()
    {
        T state = m_pendingState;
        m_pendingState = null;
        m_activeState = state;
        if (state != null)
        {
            state.BeginTransitionIn(null);
        }
    }

    private T FindState<TState>() where TState : T
    {
        List<T> states = States;
        for (int i = 0; i < states.Count; ++i)
        {
            if (states[i] is TState)
            {
                return states[i];
            }
        }
        return null;
    }

    private void Update()
    {
        if (m_activeState != null)
        {
            m_activeState.UpdateState();
        }
    }
}
