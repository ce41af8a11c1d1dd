using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A screen that MenuManager pushes onto and pops off one of its stacks. Showing and hiding run
/// every Transition under this object; the transition is complete once the longest of them has
/// run its time and none is still tweening.
/// </summary>
public class Menu : MonoBehaviour
{
    public delegate void TransitionDelegate(Menu a_menu, bool a_showing);

    /// <summary>
    /// The stack this menu goes on.
    /// </summary>
    [SerializeField]
    private MenuManager.StackPriority m_priority = MenuManager.StackPriority.Primary;

    /// <summary>
    /// While a menu with this set is on a stack, the game is paused.
    /// </summary>
    [SerializeField]
    private bool m_pausesGame = false;

    private Transition[] m_transitions = null;

    private bool m_showing = false;
    private bool m_transitioning = false;
    private float m_transitionEndTime = 0.0f;

    /// <summary>
    /// Raised when a show (true) or hide (false) starts, before the transitions run.
    /// </summary>
    public event TransitionDelegate OnTransitionStart;

    /// <summary>
    /// Raised once every transition of a show (true) or hide (false) has finished.
    /// </summary>
    public event TransitionDelegate OnTransitionsComplete;

    public MenuManager.StackPriority Priority
    {
        get { return m_priority; }
    }

    public bool PausesGame
    {
        get { return m_pausesGame; }
    }

    public bool IsShowing
    {
        get { return m_showing; }
    }

    public bool IsTransitioning
    {
        get { return m_transitioning; }
    }

    public virtual void Start()
    {
        if (m_transitions == null)
        {
            GetLocalTransitions();
        }
    }

    /// <summary>
    /// Collects the Transitions under this menu again, for screens whose content was rebuilt.
    /// </summary>
    public void GetLocalTransitions()
    {
        m_transitions = GetComponentsInChildren<Transition>(true);
    }

    /// <summary>
    /// Raises OnTransitionStart and runs the hide transitions.
    /// </summary>
    internal void Hide()
    {
        Prepare(false);
        Run(false);
    }

    /// <summary>
    /// Marks the menu as showing or hiding without raising anything yet, so a stack can settle
    /// every menu it changes before the first listener runs. Showing activates the menu.
    /// </summary>
    internal void Prepare(bool a_show)
    {
        if (a_show && !gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        if (m_transitions == null)
        {
            GetLocalTransitions();
        }

        m_showing = a_show;
        m_transitioning = true;
        m_transitionEndTime = Game.RealTime;
    }

    /// <summary>
    /// Raises OnTransitionStart and runs the transitions of a prepared show or hide.
    /// </summary>
    internal void Run(bool a_show)
    {
        if (OnTransitionStart != null)
        {
            OnTransitionStart(this, a_show);
        }

        // A listener may have shown or hidden the menu again; only the latest request runs.
        if (m_showing != a_show)
        {
            return;
        }

        float duration = 0.0f;
        for (int i = 0; i < m_transitions.Length; ++i)
        {
            Transition transition = m_transitions[i];
            if (transition == null)
            {
                continue;
            }

            float time = a_show ? transition.SetMenuShow() : transition.SetMenuHide();
            duration = Mathf.Max(duration, time);
        }

        m_transitionEndTime = Game.RealTime + duration;
    }

    /// <summary>
    /// Called by MenuManager once a frame; completes the transition when its time has run out and
    /// no tween is still running.
    /// </summary>
    /// <returns>True when the transition completed this call.</returns>
    internal bool UpdateTransition()
    {
        if (!m_transitioning)
        {
            return false;
        }

        if (Game.RealTime < m_transitionEndTime)
        {
            return false;
        }

        for (int i = 0; i < m_transitions.Length; ++i)
        {
            Transition transition = m_transitions[i];
            if (transition != null && transition.IsTransitioning)
            {
                return false;
            }
        }

        m_transitioning = false;

        if (OnTransitionsComplete != null)
        {
            OnTransitionsComplete(this, m_showing);
        }

        return true;
    }
}
