/*
 * Offers one debug entry per ChallengeCard asset, but only while the game is in the challenge map
 * state. Otherwise the list stays empty.
 */
using System.Collections.Generic;
using UnityEngine;
using Fentera;
using System.Linq;

public static class DebugMenu_Challenges
{
    private const string k_category = "Challenges";

    [DynamicDebugMethodSupplier(k_category)]
    public static List<DynamicDebugMethod> GetChallenges()
    {
        List<DynamicDebugMethod> methods = new List<DynamicDebugMethod>();
        if (AssetManager.Instance != null)
        {
            if (Game.Instance.ActiveGameState is GameState_ChallengeMap)
            {
	            IEnumerable<ChallengeCard> challengeCards = AssetManager.Instance.Cards.Assets.OfType<ChallengeCard>();
	            foreach (var card in challengeCards)
	            {
			methods.Add(new DynamicDebugMethod(() => OnChallengeCardSelected(card), card.CardData.Id, "Activates challenge " + card.CardData.Id));
	            }
            }
        }
        return methods;
    }

    private static void OnChallengeCardSelected(ChallengeCard a_challengeCard)
    {
        // A new card is created from the asset inside the map's challenge card container. That
        // instance, not the asset, is handed to the deckbuilder.
        ChallengeMap.Instance.OpenDeckbuilder(Card.Create(a_challengeCard, ChallengeMap.Instance.ChallengeCardContainer) as ChallengeCard);
    }
}
