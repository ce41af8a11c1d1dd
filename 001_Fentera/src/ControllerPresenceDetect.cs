/*
 * Pauses play and shows a dialogue when the device list is empty, then resumes play once the
 * dialogue closes. OnActiveDeviceChanged only raises a flag, and Update acts on it later, once the
 * menu manager, the game and an active game state all exist.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Fentera;
using InControl;

public class ControllerPresenceDetect : MonoBehaviour
{
    [SerializeField]
    private Dialogue m_dialoguePrefab;

    /// <summary>
    /// Being static, the flag is shared by every instance and outlives any single one.
    /// </summary>
    private static bool s_doPauseAction;

    private void Awake()
    {
    }

    private void OnDestroy()
    {
    }

    private void OnActiveDeviceChanged( InputDevice a_inputDevice )
    {
        Debug.LogWarning( "Active Device Changed. Count: " + InControl.InputManager.Devices.Count );
        if ( InControl.InputManager.Devices.Count <= 0 )
        {
            s_doPauseAction = true;
        }
    }

    private void Update()
    {
        if ( s_doPauseAction && MenuManager.Instance != null && Game.Instance != null && Game.Instance.ActiveGameState != null )
        {
            DoPauseAction();
        }
    }

    private void DoPauseAction()
    {
        if ( Game.Instance.ActiveGameState is GameState_Level_Play )
        {
            Game.Instance.SetActiveGameState<GameState_Level_Pause>();
        }

        var dialogue = Dialogue.Show( m_dialoguePrefab );
        dialogue.OnTransitionsComplete += OnDialogClosed;
        // The flag is cleared right after the dialogue is shown, so one raised flag opens one
        // dialogue.
        s_doPauseAction = false;
    }

    private void OnDialogClosed(Menu a_menu, bool a_showing )
    {
        if ( !a_showing )
        {
            a_menu.OnTransitionsComplete -= OnDialogClosed;
            // Play resumes only if the game is still paused, so any other state the player has
            // moved to is left alone.
            if ( Game.Instance.ActiveGameState is GameState_Level_Pause )
            {
                Game.Instance.SetActiveGameState<GameState_Level_Play>();
            }
        }
    }
}
