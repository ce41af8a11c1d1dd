/*
 * Pushes the pause menu on enter and pops the top primary-priority menu on exit; dev runs skip
 * both, which keeps the pair balanced.
 */
using UnityEngine;

public class GameState_Level_Pause : GameState
{
    [SerializeField]
    private Menu m_pauseMenu;

    protected override void OnEnter()
    {
        if (Game.IsDevRun == false)
        {
            MenuManager.Instance.Push(m_pauseMenu);
        }
    }

    protected override void OnExit()
    {
        if (Game.IsDevRun == false)
        {
            MenuManager.Instance.Pop(MenuManager.StackPriority.Primary);
        }
    }
}
