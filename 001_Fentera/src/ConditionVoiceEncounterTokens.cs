/*
 * Voice condition comparing how many of the current challenge's encounter cards can give tokens
 * against those that cannot.
 */
using Fentera.Data;
using System.Collections.Generic;
using UnityEngine;

public class ConditionVoiceEncounterTokens : Condition
{
    public override bool Check()
    {
        int l_cardCount = 0;

        AssetManager.AssetLibrary<Card> l_cardLibrary = AssetManager.Instance.Cards;
        List<CardData> l_encounters = Challenge.Instance.Data.PlayerDeckData.EncounterCardData;
        for (int i = 0; i < l_encounters.Count; i++)
        {
            CardData l_encounter = l_encounters[i];
            Card l_card = l_cardLibrary.GetById(l_encounter.Id);
            if (l_card != null && l_card.CanGiveTokens)
            {
                l_cardCount++;
            }
        }

        // Passes when token givers are at least half: of 10 encounters, 5 givers gives 5 >= 5 and
        // passes, 4 gives 4 >= 6 and fails; an empty deck passes. Ids missing from the library
        // count as non-givers.
        return l_cardCount >= l_encounters.Count - l_cardCount;
    }
}
