/*
 * Drives the in-game pause menu. Awake wires each entry's select, cancel and hover callbacks, and
 * the parent Menu's transition event moves the game between the level-play and level-pause states
 * and takes or releases UI selection for this menu's group. Most entries only move the
 * PauseMenuManager to another state. Forfeit and switch-user first show a confirmation dialogue
 * whose first option closes the dialogue, closes the pause menu and then acts on the Game. Hover
 * events from every entry are passed to whatever handler is stored in OnPauseMenuItemSelected, and
 * the forfeit entry is enabled or disabled from CanForfeit each time the menu is shown.
 */
using System;

using UnityEngine;

public class PauseScreen : PauseMenuController
{
    #region Inspector

    [SerializeField]
    #pragma warning disable 0649
    private UISelectable m_resume;

    [SerializeField]
    private UISelectable m_controls;

    [SerializeField]
    private UISelectable m_consoleControls;

    [SerializeField]
    private UISelectable m_forfeit;

    [SerializeField]
    private UISelectable m_settings;

    [SerializeField]
    private UISelectable m_exit;

    [SerializeField]
    private UISelectable m_leaderboard;

    [SerializeField]
    private UISelectable m_switchUser;

    [SerializeField]
    private UISelectable m_help;

    [SerializeField]
    private UIGrid m_grid;

    [SerializeField]
    private UISelectableGroup m_selectableGroup;

    [SerializeField]
    private Dialogue m_forfeitErrorDialoguePrefab;

    [SerializeField]
    private Dialogue m_forfeitPromptDialoguePrefab;

    [SerializeField]
    private Dialogue m_switchUserDialoguePrefab;

    [SerializeField]
    private Dialogue m_quitDialoguePrefab;

    #pragma warning restore 0649

    #endregion

    #region Private Fields

    /// <summary>
    /// Set through the overridden properties below; only the pause-item handler is invoked in this
    /// class, from OnItemSelected.
    /// </summary>
    private Action<UISelectable, bool> m_onControlSelected;
    private Action<UISelectable, bool> m_onPauseMenuItemSelected;

    #endregion

    #region Properties

    private Menu Menu
    {
        get
        {
            // Looked up from this transform on every access rather than cached; Awake needs it to
            // resolve to a Menu so it can subscribe to its transitions.
            return ObjectUtils.GetParent<Menu>(transform);
        }
    }
    public override UISelectableGroup SelectableGroup
    {
        // Read with GetComponent on every access; the transition code below uses the serialized
        // m_selectableGroup instead.
        get { return GetComponent<UISelectableGroup>(); }
    }

    public override Action<UISelectable, bool> OnControlItemSelected
    {
        get
        {
            return m_onControlSelected;
        }
        set
        {
            m_onControlSelected = value;
        }
    }

    public override Action<UISelectable, bool> OnPauseMenuItemSelected
    {
        get
        {
            return m_onPauseMenuItemSelected;
        }
        set
        {
            m_onPauseMenuItemSelected = value;
        }
    }

    /// <summary>
    /// True only when a profile save exists, the active game state is the map, level play or level
    /// pause, and the inventory UI is in its closed state; the first failing check returns false.
    /// </summary>
    private bool CanForfeit
    {
        get
        {
            if (ProfileManager.Instance.Profile.SaveData == null)
            {
                return false;
            }

            GameState activeGameState = Game.Instance.ActiveGameState;
            if ((!(activeGameState is GameState_Map)) &&
                (!(activeGameState is GameState_Level_Play)) &&
                (!(activeGameState is GameState_Level_Pause)))
            {
                return false;
            }

            if ((!(UIInventory.Instance.ActiveState is UIInventoryState_Closed)))
            {
                return false;
            }

            return true;
        }
    }
    #endregion
    #region Monobehaviours

    /// <summary>
    /// Every entry's cancel action resumes, so backing out from any item closes the pause menu;
    /// every entry's hover goes through OnItemSelected.
    /// </summary>
    public void Awake()
    {
        m_resume.SelectAction = (UISelectable s) => { OnResume(); };
        m_resume.CancelAction = (UISelectable s) => { OnResume(); };
        m_resume.OnHoverEvent += OnItemSelected;

        m_controls.SelectAction = (UISelectable s) => { OnControls(); };
        m_controls.CancelAction = (UISelectable s) => { OnResume(); };
        m_controls.OnHoverEvent += OnItemSelected;

        m_consoleControls.SelectAction = (UISelectable s) => { OnConsoleControls(); };
        m_consoleControls.CancelAction = (UISelectable s) => { OnResume(); };
        m_consoleControls.OnHoverEvent += OnItemSelected;

        m_forfeit.SelectAction = (UISelectable s) => { OnForfeit(); };
        m_forfeit.CancelAction = (UISelectable s) => { OnResume(); };
        m_forfeit.OnHoverEvent += OnItemSelected;

        m_settings.SelectAction = (UISelectable s) => { OnSettings(); };
        m_settings.CancelAction = (UISelectable s) => { OnResume(); };
        m_settings.OnHoverEvent += OnItemSelected;

        m_exit.SelectAction = (UISelectable s) => { OnExit(); };
        m_exit.CancelAction = (UISelectable s) => { OnResume(); };
        m_exit.OnHoverEvent += OnItemSelected;

        m_leaderboard.SelectAction = (UISelectable s) => { OnLeaderboard(); };
        m_leaderboard.CancelAction = (UISelectable s) => { OnResume(); };
        m_leaderboard.OnHoverEvent += OnItemSelected;

        m_switchUser.SelectAction = (UISelectable s) => { OnSwitchUser(); };
        m_switchUser.CancelAction = (UISelectable s) => { OnResume(); };
        m_switchUser.OnHoverEvent += OnItemSelected;

        m_help.SelectAction = (UISelectable s) => { OnHelp(); };
        m_help.CancelAction = (UISelectable s) => { OnResume(); };
        m_help.OnHoverEvent += OnItemSelected;

        // This subscription is what ties showing and hiding of the parent Menu to
        // OnTransitionStart and so to the pause and play state switches.
        Menu.OnTransitionStart += OnTransitionStart;
    }

    public void OnTransitionStart(Menu a_menu, bool a_showing)
    {
        // On show, only a running level is moved to the pause state; the map or any other state is
        // left as it is.
        if (a_showing)
        {
            if (Game.Instance.ActiveGameState is GameState_Level_Play)
            {
                Game.Instance.SetActiveGameState<GameState_Level_Pause>();
            }

            // The forfeit button is refreshed on every showing because the save data, game state
            // and inventory state that CanForfeit reads can change between showings.
            UISelection.UnlockGroup(m_selectableGroup);

            UISelection.TrySetGroup(m_selectableGroup, false);

            EnableButton(m_forfeit, CanForfeit);
        }
        else
        {
            // On hide, hover and group are cleared so no pause item stays selected, and only a
            // paused level is returned to play.
            UISelection.UnlockGroup(m_selectableGroup);
            UISelection.TryClearHover(m_selectableGroup);
            UISelection.TryClearGroup(m_selectableGroup);

            if (Game.Instance.ActiveGameState is GameState_Level_Pause)
            {
                Game.Instance.SetActiveGameState<GameState_Level_Play>();
            }
        }
    }

    #endregion
    #region Private Methods

    /// <summary>
    /// Runs from the forfeit prompt's first option; the dialogue is closed and the pause menu set
    /// to None before Game.Forfeit, so no menu is left open when the forfeit happens.
    /// </summary>
    private void Forfeit(Dialogue a_dialogue)
    {
        a_dialogue.Close();

        MenuManager.Instance.PauseMenuManager.SetState(PauseMenuManager.State.StateName.None);

        Game.Instance.Forfeit();
    }

    /// <summary>
    /// Same order as Forfeit, but clears the scene instead of forfeiting.
    /// </summary>
    private void SwitchUser(Dialogue a_dialogue)
    {
        a_dialogue.Close();

        MenuManager.Instance.PauseMenuManager.SetState(PauseMenuManager.State.StateName.None);

        Game.Instance.ClearScene();
    }

    private void OnResume()
    {
        MenuManager.Instance.PauseMenuManager.SetState(PauseMenuManager.State.StateName.None);
    }

    private void OnControls()
    {
        MenuManager.Instance.PauseMenuManager.SetState(PauseMenuManager.State.StateName.Controls_Bindings);
    }

    private void OnConsoleControls()
    {
        MenuManager.Instance.PauseMenuManager.SetState(PauseMenuManager.State.StateName.Controls_Console);
    }

    private void OnForfeit()
    {
        // On the map, if the map's own selectable group is not the currently selected group, only
        // the error dialogue is shown and no forfeit is offered.
        if ((Game.Instance.ActiveGameState is GameState_Map) &&
            (Map.Instance.SelectableGroup.Selection.SelectedGroup != Map.Instance.SelectableGroup))
        {
            Dialogue.Show(m_forfeitErrorDialoguePrefab);
        }
        else
        {
            // Only option 0 of the prompt gets an action here; the voice trigger plays as the
            // prompt opens, before any choice is made.
            Dialogue forfeitDialogue = Dialogue.Show(m_forfeitPromptDialoguePrefab);
            forfeitDialogue.SetOptionAction(0, () => { Forfeit(forfeitDialogue); });
            Voice.Instance.PostTrigger(Voice.Trigger.Forfeit);
        }
    }

    private void OnSettings()
    {
        MenuManager.Instance.PauseMenuManager.SetState(PauseMenuManager.State.StateName.Audio);
    }

    private void OnSwitchUser()
    {
        Dialogue switchUserDialogue = Dialogue.Show(m_switchUserDialoguePrefab);
        switchUserDialogue.SetOptionAction(0, () => { SwitchUser(switchUserDialogue); });
    }

    private void OnHelp()
    {
    }

    /// <summary>
    /// Closes the pause menu before restarting, the same order the dialogue handlers use.
    /// </summary>
    private void OnExit()
    {
        MenuManager.Instance.PauseMenuManager.SetState(PauseMenuManager.State.StateName.None);
        Game.Instance.Restart();
    }

    private void OnLeaderboard()
    {
        SteamManager.m_instance.ShowURLInOverlay("http://steamcommunity.com/stats/STEAM_APP_ID/leaderboards/LEADERBOARD_ID");
    }

    private void OnItemSelected(UISelectable a_selectable, bool a_selected)
    {
        // Null-checked because no handler may have been assigned.
        if (m_onPauseMenuItemSelected != null)
        {
            m_onPauseMenuItemSelected(a_selectable, a_selected);
        }
    }

    /// <summary>
    /// Sets the UISelectable's enabled flag and isEnabled on every UIButton on the same GameObject,
    /// so the item is switched for selection and for each button component alike.
    /// </summary>
    private void EnableButton(UISelectable a_button, bool a_tf)
    {
        a_button.enabled = a_tf;
        UIButton[] buttons = a_button.GetComponents<UIButton>();
        foreach (UIButton b in buttons)
        {
            b.isEnabled = a_tf;
        }
    }
    #endregion
}
