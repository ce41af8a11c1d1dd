using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Moves between the screens of the pause menu and the settings: each state names one menu, and
/// setting a state replaces whichever of these menus is showing. The pause button opens the pause
/// screen during play, on the map and on the challenge map, and closes it again.
/// </summary>
public class PauseMenuManager : MonoBehaviour
{
    public enum StateType
    {
        None,
        Pause,
        Settings
    }

    /// <summary>
    /// One screen of the pause menu.
    /// </summary>
    [Serializable]
    public class State
    {
        public enum StateName
        {
            None,
            Pause,
            Audio,
            Controls_Bindings,
            Controls_Console,
            Controller,
            ResetProfile
        }

        public StateName Name;
        public StateType Type;
        public Menu Menu;
    }

    [SerializeField]
    private State[] m_states = new State[0];

    private State.StateName m_currentState = State.StateName.None;

    /// <summary>
    /// The state that opened the current settings screens; the settings return to it on cancel.
    /// </summary>
    private State.StateName m_returnState = State.StateName.None;

    private Coroutine m_change;

    private void OnEnable()
    {
        UIInputManager.OnInputButton += OnInputButton;
    }

    private void OnDisable()
    {
        UIInputManager.OnInputButton -= OnInputButton;
    }

    /// <summary>
    /// Shows the state's menu in place of the pause menu screen showing now; None closes it.
    /// </summary>
    public void SetState(State.StateName a_stateName)
    {
        State target = GetState(a_stateName);
        if (a_stateName != State.StateName.None && target == null)
        {
            Debug.LogError("PauseMenuManager: no state " + a_stateName);
            return;
        }

        StateType currentType = GetStateType(m_currentState);
        StateType targetType = target != null ? target.Type : StateType.None;
        if (targetType == StateType.Settings && currentType != StateType.Settings)
        {
            m_returnState = m_currentState;
        }

        m_currentState = a_stateName;

        if (m_change != null)
        {
            StopCoroutine(m_change);
        }
        m_change = StartCoroutine(ChangeState(target));
    }

    /// <summary>
    /// Shows the first state of the type.
    /// </summary>
    public void SetState(StateType a_stateType)
    {
        for (int i = 0; i < m_states.Length; ++i)
        {
            if (m_states[i].Type == a_stateType)
            {
                SetState(m_states[i].Name);
                return;
            }
        }

        if (a_stateType == StateType.None)
        {
            SetState(State.StateName.None);
            return;
        }

        Debug.LogError("PauseMenuManager: no state of type " + a_stateType);
    }

    /// <summary>
    /// Leaves the settings for the state that opened them.
    /// </summary>
    public void Back()
    {
        SetState(m_returnState);
    }

    private State GetState(State.StateName a_stateName)
    {
        for (int i = 0; i < m_states.Length; ++i)
        {
            if (m_states[i].Name == a_stateName)
            {
                return m_states[i];
            }
        }

        return null;
    }

    private StateType GetStateType(State.StateName a_stateName)
    {
        State state = GetState(a_stateName);
        return state != null ? state.Type : StateType.None;
    }

    /// <summary>
    /// The pause screen may be on a stack without this manager having put it there (the paused
    /// level pushes it), so the screen to replace is whichever state menu is on top of its stack.
    /// </summary>
    private State GetShowingState(State a_except)
    {
        MenuManager menuManager = MenuManager.Instance;
        for (int i = 0; i < m_states.Length; ++i)
        {
            State state = m_states[i];
            if (state == a_except || state.Menu == null)
            {
                continue;
            }

            if (menuManager.CurrentMenu(state.Menu.Priority) == state.Menu)
            {
                return state;
            }
        }

        return null;
    }

    private IEnumerator ChangeState(State a_target)
    {
        MenuManager menuManager = MenuManager.Instance;
        Menu targetMenu = a_target != null ? a_target.Menu : null;

        while (true)
        {
            State showing = GetShowingState(a_target);
            bool accepted;

            if (showing == null)
            {
                accepted = targetMenu == null || menuManager.Push(targetMenu);
            }
            else if (targetMenu != null && showing.Menu.Priority == targetMenu.Priority)
            {
                accepted = menuManager.PopAndPush(targetMenu);
            }
            else
            {
                accepted = menuManager.Pop(showing.Menu.Priority);
                if (accepted && targetMenu != null)
                {
                    // The target goes on once the old screen is off.
                    continue;
                }
            }

            if (accepted)
            {
                break;
            }

            yield return null;
        }

        m_change = null;
    }

    private void OnInputButton(InputButton a_inputButton)
    {
        if (a_inputButton != InputButton.Pause || Game.IsDevRun)
        {
            return;
        }

        Game game = Game.Instance;
        if (game == null)
        {
            return;
        }

        MenuManager menuManager = MenuManager.Instance;
        State pause = GetState(State.StateName.Pause);
        bool pauseShowing = pause != null && pause.Menu != null && menuManager.StackContains(pause.Menu);

        if (pauseShowing)
        {
            SetState(State.StateName.None);
        }
        else if (m_currentState == State.StateName.None &&
                 (game.ActiveGameState is GameState_Level_Play || game.ActiveGameState is GameState_Map ||
                  game.ActiveGameState is GameState_ChallengeMap))
        {
            SetState(State.StateName.Pause);
        }
    }
}
