using System.Collections;
using UnityEngine;

/// <summary>
/// First run only: plays the front-end intro, then starts the first campaign challenge with a
/// silently dealt dungeon and moves on to the map, where the first-run sequence (gender choice,
/// challenge card) takes over. The menus pushed by the start state are kept until this state
/// exits.
/// </summary>
public class GameState_Intro : GameState
{
    [SerializeField]
    private IntroScreen m_introScreen = null;

    protected override void OnEnter()
    {
        StartCoroutine(Startup());
    }

    protected override void OnExit()
    {
        MenuManager.Instance.PopAll(MenuManager.StackPriority.Primary);
    }

    private IEnumerator Startup()
    {
        Intro intro = Intro.Instance;
        intro.Setup();

        if (m_introScreen != null && m_introScreen.PanelAlphaTween != null)
        {
            m_introScreen.PanelAlphaTween.Show(0.0f);
        }

        yield return StartCoroutine(intro.Play());

        if (m_introScreen != null && m_introScreen.PanelAlphaTween != null)
        {
            m_introScreen.PanelAlphaTween.Hide();
        }

        // The first campaign challenge goes into the player's hand and builds the challenge, as a
        // challenge picked on the challenge map would.
        ChallengeCard challengeCard = Card.Create(ChallengeManager.Instance.FirstCampaignChallengeCard, DeckManager.Instance.PlayerChallengeHand, true) as ChallengeCard;
        challengeCard.CreateChallenge();

        // The attempt is recorded before the dungeon is dealt, so the profile no longer counts as
        // a first run even if this one is abandoned.
        Challenge.Instance.Data.TimesAttempted++;
        Challenge.SaveToProfile(Challenge.Instance);
        ProfileManager.Instance.SaveAsync();
        Analytics.PostChallengeStart();

        GameState_Map.FirstChallengeRun = true;

        // The intro stands in as the transition, so the silent deal neither skips nor waits on
        // player input.
        yield return StartCoroutine(CardTableManager.Instance.SilentDungeonSetup(intro));

        Game.Instance.SetActiveGameState<GameState_Map>();
    }
}
