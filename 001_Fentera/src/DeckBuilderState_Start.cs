using UnityEngine;

/// <summary>
/// Starts the challenge from the deck builder. The builder closes with its decks kept in their
/// containers, since the deal sequence of the map deals the challenge from them; the attempt is
/// counted and saved before the map takes over, as the boss loadout's start does.
/// </summary>
public class DeckBuilderState_Start : DeckBuilderState
{
    protected override void OnEnter()
    {
        DeckBuilder.Close(false);

        ChallengeMap challengeMap = ChallengeMap.Instance;
        UISelection.UnlockGroup(challengeMap.SelectableGroup);
        UISelection.BlockSelection(challengeMap.SelectableGroup);
        challengeMap.SelectableGroup.enabled = false;

        UIManager.Instance.TriggerEffect("deckbuilder_startgame");

        Challenge.Instance.Data.TimesAttempted++;
        Challenge.SaveToProfile(Challenge.Instance);
        ProfileManager.Instance.SaveAsync();
        Analytics.PostChallengeStart();

        GameState_Map.MAP_TRANSITION = GameState_Map.MapCameraTransition.DealSequence;
        Game.Instance.SetActiveGameState<GameState_Map>();
        MusicManager.Instance.Replace(null);
    }
}
