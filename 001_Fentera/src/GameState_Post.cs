/*
 * Runs the end of a challenge run. Startup picks a result menu from the player's death type or a
 * failed challenge, posts a voice line, tallies the result and stops all encounters. It then deals
 * the challenge card away, settles token and shard bets, discards table cards, saves the result
 * and clears progress. Scored challenges show the score menu, whose close handler rejoins the same
 * OnPostComplete path that unscored ones take directly. DoPostComplete plays the lose-bet
 * animation when tokens are unclaimed, then discards the table and returns the challenge card
 * before switching to GameState_Start.
 */
using System.Collections;
using Fentera.Data;
using UnityEngine;

public class GameState_Post : GameState, IUISelectionObject
{
    [SerializeField]
    private Menu m_defaultMenu;

    [SerializeField]
    private Menu m_deathWoundsMenu;

    [SerializeField]
    private Menu m_deathStarvationMenu;

    [SerializeField]
    private Menu m_deathForfeitMenu;

    [SerializeField]
    private Menu m_challengeFailMenu;

    [SerializeField]
    private UILabel m_challengeFailTitle;

    [SerializeField]
    private UILabel m_challengeFailSubtitle;
    [SerializeField]
    private Transition m_blackBackgroundTransition;
    [SerializeField]
    private Transition m_bleedTransition;

    [SerializeField]
    private MusicSet m_challengeRewardMusic;

    [SerializeField]
    private CardTableDiscard m_cardTableDiscard;

    /// <summary>
    /// When set, Startup shows the black and bleed transitions for three seconds and then clears
    /// the flag, so the delay applies once.
    /// </summary>
    public static bool m_deathMenuDelay = false;

    private Menu m_failMenu;
    private Challenge m_challenge;

    protected override void OnEnter()
    {
        Debug.Log("GameState_Post.OnEnter");
        
        StartCoroutine(Startup());
    }

    protected override void OnExit()
    {
        Debug.Log("GameState_Post.OnExit");
        MenuManager.Instance.PopAll(MenuManager.StackPriority.Primary);
    }
    
    private IEnumerator Startup()
    {
        m_challenge = Challenge.Instance;
        var menuManager = MenuManager.Instance;
        m_failMenu = null;
        var deathType = Player.Instance.DeathType;

        switch (deathType)
        {
                // With no death, only a failed challenge gets a menu here. Any other status leaves
                // m_failMenu null, and the default menu is shown.
                case PlayerDeathType.None:
                if (m_challenge.Status == Challenge.StatusType.Fail)
                {
                    // Uses the challenge's own title when it has a key, else the generic fail
                    // string. A subtitle without a key is set with a null string library instead.
                    if (m_challenge.FailureTitle != null && m_challenge.FailureTitle.HasKey)
                    {
                        UIUtils.SetLabelText(m_challengeFailTitle, m_challenge.FailureTitle, GlobalStringLibrary.Instance);
                    }
                    else
                    {
                        UIUtils.SetLabelText(m_challengeFailTitle, UIStrings.Instance.ChallengeFail, UIManager.StringLibrary);
                    }

                    if (m_challenge.FailureSubtitle != null && m_challenge.FailureSubtitle.HasKey)
                    {
                        UIUtils.SetLabelText(m_challengeFailSubtitle, m_challenge.FailureSubtitle, GlobalStringLibrary.Instance);
                    }
                    else
                    {
                        UIUtils.SetLabelText(m_challengeFailSubtitle, (IStringLibraryReader)null);
                    }

                        m_failMenu = m_challengeFailMenu;
                }
                break;

            case PlayerDeathType.Combat:
            case PlayerDeathType.Wounds:
                m_failMenu = m_deathWoundsMenu;
                Voice.Instance.PostTrigger(Voice.Trigger.DieWounds);
                break;

            case PlayerDeathType.Starvation:
                m_failMenu = m_deathStarvationMenu;
                Voice.Instance.PostTrigger(Voice.Trigger.DieStarvation);
                break;

                case PlayerDeathType.Forfeit:
                m_failMenu = m_deathForfeitMenu;
                Voice.Instance.PostTrigger(Voice.Trigger.DieForfeit);
                break;
        }

        if (m_failMenu != null)
        {
            // Retries the push once per frame until the menu manager accepts it.
            while (menuManager.Push(m_failMenu) == false)
            {
                yield return null;
            }
        }
        else
        {
            while (menuManager.Push(m_defaultMenu) == false)
            {
                yield return null;
            }
        }

        // Blocks UI selection with this state, category Main, as the owner while the results run.
        UISelection.BlockSelection(this);

        while (menuManager.IsTransitioning)
        {
            yield return null;
        }

        // Success and SuccessToken both add to TimesCompleted; every other status floats the
        // challenge tokens instead.
        Analytics.PostChallengeResult(m_challenge.Status);

        // Tally wins and fails
        if (m_challenge.Status == Challenge.StatusType.Success || m_challenge.Status == Challenge.StatusType.SuccessToken)
        {
            m_challenge.Data.TimesCompleted++;
        }
        else
        {
            TokenManager.Instance.FloatChallengeTokens(false);
        }

        if (ChallengeManager.OnChallengeCompleted != null)
        {
            ChallengeManager.OnChallengeCompleted(m_challenge);
        }

        ProfileManager.Instance.SetCurrentGamePresence();

        // Stops the top encounter until the stack is empty. The loop ends only if each
        // StopBehaviour call takes that encounter off the stack.
        while (Encounter.EncounterStack.Count > 0)
        {
            var encounter = Encounter.EncounterStack.Peek();
            encounter.StopBehaviour();
        }

        if(m_deathMenuDelay)
        {
            m_deathMenuDelay = false;
            m_blackBackgroundTransition.SetAutoShow();
            m_bleedTransition.SetAutoShow();
            yield return new WaitForSeconds(3.0f);
        }

        // Auto-hide is set after the optional delay, so transitions shown above stay up for the
        // full three seconds.
        m_blackBackgroundTransition.SetAutoHide(false);
        m_bleedTransition.SetAutoHide(false);

        var dealData = new Card.DealData();
        dealData.Card = m_challenge.Card;
        dealData.ToContainer = TokenManager.Instance.GetContainerForCard(m_challenge.Card, false);
        // Deals the challenge card into the container TokenManager returns for it.
        Card.Deal(dealData);

        Map.Instance.Complete = false;

        var deckManager = DeckManager.Instance;
        deckManager.ReturnSpawnerCards(DeckManager.Instance.EnemyContainer);
        deckManager.ReturnSpawnerCards(DeckManager.Instance.FriendlyContainer);
        deckManager.HidePlayerHand(false, false);

        if (m_failMenu != null)
        {
            // A fail menu is popped, retrying each frame, and replaced by the default menu. That
            // menu is held for a second before the bets are settled.
            while (menuManager.PopAll(m_failMenu.Priority) == false)
            {
                yield return null;
            }

            while (menuManager.Push(m_defaultMenu) == false)
            {
                yield return null;
            }

            yield return new WaitForSeconds(1.0f);
        }

        // Token bets are lost before shard bets, and each finishes before the next starts.
        yield return StartCoroutine(TokenManager.Instance.LoseBet());
        yield return StartCoroutine(ShardManager.Instance.LoseBet());
        
        // DiscardAll may return null; each non-null handle is polled until Done.
        var displayDeal = deckManager.DisplayContainer.DiscardAll();
        var encounterDeal = deckManager.EncounterContainer.DiscardAll();

        while (displayDeal != null && displayDeal.Done == false)
        {
            yield return null;
        }

        while (encounterDeal != null && encounterDeal.Done == false)
        {
            yield return null;
        }

        var tokenManager = TokenManager.Instance;
        var hasBet = tokenManager.HasBet;

        if (hasBet)
        {
            // Any current bet is moved to pending before ApplyPendingData runs below.
            tokenManager.BetTokenToPending(tokenManager.CurrentBet);
        }

        var challengeResult = new ChallengeResultData(m_challenge.Id);
        Challenge.SaveToProfile(m_challenge);
        tokenManager.ApplyPendingData(m_challenge, challengeResult, null);

        // A result with neither a gold token id nor a silver token is stored as null.
        if (string.IsNullOrEmpty(challengeResult.GoldTokenId) && !challengeResult.SilverToken)
        {
            challengeResult = null;
        }

        EquipmentStats.Instance.ClearChallengeData();

        ProfileManager.Instance.Profile.LastChallengeResult = challengeResult;
        ProfileManager.Instance.ClearProgress();

        // Pending tokens are activated with the death type cached at the start of Startup.
        yield return StartCoroutine(tokenManager.ActivatePending(deathType));

        // Selection is blocked again after the token activation.
        UISelection.BlockSelection(this);

        // display hi-score if this skin is scored
        if (m_challenge.IsScored)
        {
            // Runs before DisplayScores reads the high score back from the profile.
            ScoreUtils.TrySetHighScore(ProfileManager.Instance.Profile, Player.Instance.RunScore);
            yield return StartCoroutine(DisplayScores());
        }
        else
        {
            // reset game
            OnPostComplete();
        }
    }

    // after display score e.g.
    private void OnPostComplete()
    {
        StartCoroutine(DoPostComplete());
    }

    private IEnumerator DoPostComplete()
    {
        // The lose-bet animation plays only while challenge tokens are unclaimed.
        if (TokenManager.Instance.HasUnclaimedChallengeTokens)
        {
            yield return StartCoroutine(TokenManager.Instance.PlayLoseBetAnimation(m_challenge.Card));
        }

        TokenManager.Instance.OnChallengeComplete();

        // Any fail menu, including the challenge-fail one, counts as failed, which suppresses the
        // win voice line in ResetGame.
        bool failed = m_failMenu != null;

        // ResetGame runs only when the discard calls back.
        m_cardTableDiscard.Execute(() => ResetGame(failed));
    }

    private IEnumerator DisplayScores()
    {
        var runScores = Player.Instance.RunScore;
        var highScore = ScoreUtils.GetHighScore(ProfileManager.Instance.Profile, runScores);

        // The true argument lets the search include inactive children.
        var scoreUI = MenuManager.Instance.ScoreMenu.GetComponentInChildren<UIScoreDisplay>(true);
        // Any earlier subscription is removed first, so only one handler stays on the score display.
        scoreUI.OnCloseEvent -= HandleOnScoresClosed;
        scoreUI.OnCloseEvent += HandleOnScoresClosed;
        scoreUI.DisplayScores(runScores, highScore, true, true);

        var menuManager = MenuManager.Instance;
        while (menuManager.Push(MenuManager.Instance.ScoreMenu) == false)
        {
            yield return null;
        }

        while (menuManager.IsTransitioning)
        {
            yield return null;
        }

        // The scoreboard animates only after the score menu is pushed and menu transitions have
        // ended.
        scoreUI.AnimateScoreboard();
    }
    
    /// <summary>
    /// The chosen close action is ignored, so every close leads to the same cleanup.
    /// </summary>
    private void HandleOnScoresClosed(UIScoreDisplay.CloseAction a_closeAction)
    {
        StartCoroutine(CloseScoreDialog());
    }

    private IEnumerator CloseScoreDialog()
    {
        // Pops at the score menu's priority, retrying each frame, then rejoins the unscored path.
        while (MenuManager.Instance.Pop(MenuManager.Instance.ScoreMenu.Priority) == false)
        {
            yield return null;
        }

        OnPostComplete();
    }

    private void ResetGame(bool a_failed)
    {
        if (!a_failed)
        {
            Voice.Instance.PostTrigger( Voice.Trigger.Win );
        }

        // return challenge card to start scene
        if (Challenge.Instance.Card.Container != ChallengeMap.Instance.ChallengeCardContainer)
        {
            // If the card sits elsewhere, it is dealt back with a 0.5 argument and
            // OnChallengeCardReturn as the callback. Otherwise the callback is called directly
            // with nulls, so both paths end in GameState_Start.
            Card.Deal(Challenge.Instance.Card, ChallengeMap.Instance.ChallengeCardContainer, 0.5f, OnChallengeCardReturn);
        }
        else
        {
            OnChallengeCardReturn(null, null);
        }
    }

    private void OnChallengeCardReturn(Card a_card, CardContainer a_container)
    {
        Game.Instance.SetActiveGameState<GameState_Start>();
    }

    public SelectionCategory SelectionCategory
    {
        get
        {
           // Always Main, and assignments are ignored.
           return global::SelectionCategory.Main;
        }
        set
        {
        }
    }
}
