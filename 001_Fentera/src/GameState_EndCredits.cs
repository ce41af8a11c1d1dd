/*
 * Runs the credits as a coroutine-driven sequence. On entry it clears the primary menu stack,
 * swaps the music and pushes the credits menu. Once transitions settle, it hooks both the
 * scroll-complete callback and the Cancel button to one shared exit path. OnCreditsComplete is
 * guarded by m_leaving, so whichever of the two fires first picks the next state exactly once.
 * OnExit unhooks both callbacks and pops the menus so a later entry starts clean.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Shows the end credits after the boss battle's ending. When the credits have scrolled to the
/// end, or the player cancels, the game goes to the token unlock if any are pending, otherwise to
/// the challenge map.
/// </summary>
public class GameState_EndCredits : GameState
{
    [SerializeField]
    private Menu m_creditsMenu = null;

    [SerializeField]
    private SoundSet m_music = null;

    private CreditsControls m_creditsControls;
    /// <summary>
    /// Reset on every entry and set by the first call of OnCreditsComplete. A Cancel press arriving
    /// in the same frame as the end of auto-scroll therefore cannot request a second state change.
    /// </summary>
    private bool m_leaving;

    protected override void OnEnter()
    {
        m_leaving = false;
        StartCoroutine(Startup());
    }

    protected override void OnExit()
    {
        if (m_creditsControls != null)
        {
            m_creditsControls.OnAutoScrollComplete = null;
            m_creditsControls = null;
        }

        UIInputManager.OnInputButton -= OnInputButton;

        MenuManager.Instance.PopAll(MenuManager.StackPriority.Primary);
    }

    private IEnumerator Startup()
    {
        MenuManager menuManager = MenuManager.Instance;

        // PopAll and Push are retried every frame until they return true, so the state waits for
        // the menu manager instead of skipping a step.
        while (!menuManager.PopAll(MenuManager.StackPriority.Primary))
        {
            yield return null;
        }

        if (m_music != null)
        {
            MusicManager.Instance.Replace(m_music);
        }

        while (!menuManager.Push(m_creditsMenu))
        {
            yield return null;
        }

        while (menuManager.IsTransitioning)
        {
            yield return null;
        }

        m_creditsControls = m_creditsMenu.GetComponentInChildren<CreditsControls>(true);
        if (m_creditsControls != null)
        {
            m_creditsControls.ScrollContents = true;
            m_creditsControls.AllowManualScrolling = true;
            m_creditsControls.OnAutoScrollComplete = OnCreditsComplete;
        }

        // Input is subscribed only after the menu is up and its transition has finished, so a
        // Cancel press during the opening is not seen.
        UIInputManager.OnInputButton += OnInputButton;
    }

    private void OnInputButton(InputButton a_inputButton)
    {
        if (a_inputButton == InputButton.Cancel)
        {
            OnCreditsComplete();
        }
    }

    private void OnCreditsComplete()
    {
        if (m_leaving)
        {
            return;
        }

        m_leaving = true;
        UIInputManager.OnInputButton -= OnInputButton;

        if (TokenManager.Instance.AnyPendingActivations)
        {
            Game.Instance.SetActiveGameState<GameState_TokenUnlock>();
        }
        else
        {
            Game.Instance.SetActiveGameState<GameState_ChallengeMap>();
        }
    }
}
