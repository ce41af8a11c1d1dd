using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs a stack of states of type T; the top one is active. Pushing makes the covered state
/// transition out before the new one transitions in, and popping brings the uncovered state back
/// in. Requests made while a transition runs are queued and run in order.
/// </summary>
public class SimpleStackStateMachine<T> : MonoBehaviour where T : SimpleState
{
    private List<T> m_states = null;
    private readonly List<T> m_stack = new List<T>();
    private readonly Queue<Action> m_requests = new Queue<Action>();
    private bool m_busy = false;

    /// <summary>
    /// The T components on this object and its children.
    /// </summary>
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

    /// <summary>
    /// The top of the stack, or null when it is empty.
    /// </summary>
    public T ActiveState
    {
        get { return m_stack.Count > 0 ? m_stack[m_stack.Count - 1] : null; }
    }

    public void Push<TState>() where TState : T
    {
        T state = FindState<TState>();
        if (state == null)
        {
            Debug.LogError(GetType().Name + ": no state " + typeof(TState).Name);
            return;
        }

        Request(() => { DoPush(state); });
    }

    public void Pop()
    {
        Request(() => { DoPopTo(m_stack.Count - 2); });
    }

    /// <summary>
    /// Pops every state above the topmost TState, which becomes active again.
    /// </summary>
    public void PopTo<TState>() where TState : T
    {
        Request(() =>
        {
            for (int i = m_stack.Count - 1; i >= 0; --i)
            {
                if (m_stack[i] is TState)
                {
                    DoPopTo(i);
                    return;
                }
            }

            Debug.LogError(GetType().Name + ": " + typeof(TState).Name + " is not on the stack");
            Next();
        });
    }

    private void Request(Action a_request)
    {
        m_requests.Enqueue(a_request);
        if (!m_busy)
        {
            Next();
        }
    }

    /// <summary>
    /// Runs the next queued request, or marks the machine idle.
    /// </summary>
    private void Next()
    {
        if (m_requests.Count == 0)
        {
            m_busy = false;
            return;
        }

        m_busy = true;
        Action request = m_requests.Dequeue();
        request();
    }

    private void DoPush(T a_state)
    {
        T covered = ActiveState;
        if (covered == null)
        {
            m_stack.Add(a_state);
            a_state.BeginTransitionIn(Next);
            return;
        }

        covered.BeginTransitionOut(() =>
        {
            m_stack.Add(a_state);
            a_state.BeginTransitionIn(Next);
        });
    }

    /// <summary>
    /// Leaves the top state and removes every state above a_index; the state at a_index, if any,
    /// transitions in again.
    /// </summary>
    private void DoPopTo(int a_index)
    {
        T top = ActiveState;
        if (top == null)
        {
            Next();
            return;
        }

        top.BeginTransitionOut(() =>
        {
            int keep = Mathf.Max(a_index + 1, 0);
            if (m_stack.Count > keep)
            {
                m_stack.RemoveRange(keep, m_stack.Count - keep);
            }

            T uncovered = ActiveState;
            if (uncovered != null)
            {
                uncovered.BeginTransitionIn(Next);
            }
            else
            {
                Next();
            }
        });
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
        T active = ActiveState;
        if (active != null)
        {
            active.UpdateState();
        }
    }
}
