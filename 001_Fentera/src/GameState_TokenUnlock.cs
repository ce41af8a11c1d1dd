/*
 * Game state that settles pending token activations, then returns to the challenge map. Startup
 * switches the card camera to the map camera and waits for the blend and any menu transition, then
 * pushes its menu. If a challenge exists it deals that card back and waits for the deal. It then
 * runs TokenManager's pending activations and, when challenge tokens are unclaimed, the lose-bet
 * animation, before OnChallengeComplete and the switch to GameState_ChallengeMap. Each step yields
 * until the one before has finished, and OnExit pops all primary menus.
 */
using System.Collections;
using UnityEngine;

public class GameState_TokenUnlock : GameState
{
    [SerializeField]
    private Menu m_menu;

    [SerializeField]
    private MusicSet m_challengeRewardMusic;


    //-----------------------------------------
    // GameState methods
    protected override void OnEnter() 
    {
        StartCoroutine(Startup());
    }

    protected override void OnExit()
    {
        MenuManager.Instance.PopAll(MenuManager.StackPriority.Primary);
    }

    //-----------------------------
    // Private Logic
    private IEnumerator Startup()
    {
        // Read once here; it decides whether a card is dealt, which card the lose-bet animation
        // gets and whether Back runs.
        Challenge challenge = Challenge.Instance;
        MenuManager menuManager = MenuManager.Instance;
        TokenManager tokenManager = TokenManager.Instance;

        CardCamera.Instance.Add(CardCamera.Instance.MapCamera);
        while (CardCamera.Instance.IsActiveCameraBlending)
        {
            yield return null;
        }

        // Earlier transitions must end before the push, Push is retried each frame until it
        // succeeds, and the push's own transition is awaited too.
        while (menuManager.IsTransitioning)
        {
            yield return null;
        }
        while (!menuManager.Push(m_menu))
        {
            yield return null;
        }
        while (menuManager.IsTransitioning)
        {
            yield return null;
        }

        // Deal the second try card if we are returning from a challenge
        if (challenge != null)
        {
            // TokenManager picks the container that receives the challenge card.
            CardContainer targetContainer = TokenManager.Instance.GetContainerForCard(challenge.Card, false);
            Card.DealData dealData = new Card.DealData();
            dealData.Card = challenge.Card;
            dealData.ToContainer = targetContainer;
            Card.Deal(dealData);
            // Waits until the dealt card has finished moving.
            while (targetContainer.IsTransitioning())
            {
                yield return null;
            }
        }

        yield return StartCoroutine(tokenManager.ActivatePending(PlayerDeathType.None));

        Debug.Log("[TOKENUNLOCK] Return Token");
        if (tokenManager.HasUnclaimedChallengeTokens)
        {
            // Passes a null card when there is no challenge.
            yield return StartCoroutine(tokenManager.PlayLoseBetAnimation(challenge != null ? challenge.Card : null, null));
        }

        // Runs only after the activations and any lose-bet animation have completed.
        tokenManager.OnChallengeComplete();

        // Return the challenge cards
        if (challenge != null)
        {
            challenge.Card.Back();
        }

        Game.Instance.SetActiveGameState<GameState_ChallengeMap>();       
    }
}
