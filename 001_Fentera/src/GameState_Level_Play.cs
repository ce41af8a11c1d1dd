/*
 * Shows the play menu while a level runs, disables the cursor, and applies the game's time scale
 * on entry unless the menu manager reports a pause; exit undoes the cursor and menu changes.
 */
using Fentera.Graphics;
using UnityEngine;

public class GameState_Level_Play : GameState
{
    [SerializeField]
    private Menu m_playMenu;

    public Menu PlayMenu
    {
        get
        {
            return m_playMenu;
        }
    }

    private void Start()
    {
    }

    private void OnDestroy()
    {
    }

    protected override void OnEnter()
    {
        UIInputManager.DisableCursor = true;

        if (Game.IsDevRun == false)
        {
            MenuManager.Instance.Push(m_playMenu);
        }

        if (MenuManager.Instance == null || MenuManager.Instance.Paused == false)
        {
            // A missing MenuManager counts as not paused.
            Time.timeScale = Game.Instance.TimeScale;
        }
    }

    protected override void OnExit()
    {
        UIInputManager.DisableCursor = false;

        if (Game.IsDevRun == false)
        {
            MenuManager.Instance.Pop(MenuManager.StackPriority.Primary);
        }
    }
}
