/*
 * Game state that plays the start screen as one coroutine chain. It hides the UI models, the UI
 * camera and the caravan environment, pushes the idle menu and waits until StartScreenController
 * stops waiting. It then pushes the out menu, waits for its transition to end, restores the models
 * and camera, and switches to GameState_Profile.
 */
using System.Collections;
using UnityEngine;
using Fentera.EnvironmentalStates;

//
// Displays the start screen.
//
public class GameState_StartScreen : GameState
{
    [SerializeField]
    private Menu m_idleMenu;
    [SerializeField]
    private Menu m_readyMenu;
    [SerializeField]
    private Menu m_outMenu;
    [SerializeField]
    private UISelectableGroup m_selectableGroup;
    [SerializeField]
    private AnimatedProp m_startSequence;
    [SerializeField]
    private Transition[] m_blackBarTransitions;
    protected override void OnEnter()
    {
        StartCoroutine(StartUp());
    }
    protected override void OnExit() { }
    
    private IEnumerator StartUp()
    {
        UIManager.Instance.TriggerEffect("start_screen_start");
        if (UIModels.Instance != null)
        {
            UIModels.Instance.Hide();
        }
        // Kept off for the whole sequence and turned back on once the out menu has finished
        // transitioning.
        UI3D.Instance.UICamera.cachedCamera.enabled = false;

        if (CaravanEnvironmentStateManager.Instance != null)
        {
            CaravanEnvironmentStateManager.Instance.gameObject.SetActive(false);
        }

        // Waiting on Continue keeps the state change inside the same chain, after every step
        // before it.
        yield return StartCoroutine(Continue());
    }

    private IEnumerator Continue()
    {
        bool skip = false;
        if (!skip)
        {
            // Push is retried once per frame until it returns true.
            while (!MenuManager.Instance.Push(m_idleMenu))
            {
                yield return null;
            }
            // Continues only once the controller reports it is no longer waiting.
            while (StartScreenController.Instance.IsWaiting())
            {
                yield return null;
            }
        }
        else
        {
            UIManager.Instance.TriggerEffect("start_screen_sequence_start");
            ProfileManager.Instance.UnloadProfile();
        }

        while (!MenuManager.Instance.Push(m_outMenu))
        {
            yield return null;
        }
        // The UI is restored only after the out menu transition ends.
        while (MenuManager.Instance.IsTransitioning)
        {
            yield return null;
        }
        UIManager.Instance.TriggerEffect("start_screen_end");
        if (UIModels.Instance != null)
        {
            UIModels.Instance.Show();
        }
        UI3D.Instance.UICamera.cachedCamera.enabled = true;

        // One frame passes with the camera back on before the state switch.
        yield return null;

        Game.Instance.SetActiveGameState<GameState_Profile>();
    }
}
