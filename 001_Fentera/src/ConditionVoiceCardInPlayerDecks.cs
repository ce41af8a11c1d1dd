/*
 * Voice condition expecting exactly two params: a Card and an encounter or equipment
 * DeckBuilderMode. It counts profile challenges whose player deck of that kind holds the card's
 * id. It passes once that count reaches m_deckCount.
 */
using Fentera.Data;
using System.Collections.Generic;
using UnityEngine;

public class ConditionVoiceCardInPlayerDecks : Condition
{
    /// <summary>
    /// With the default 6, the card must sit in at least six challenges' decks: in six of eight
    /// passes, in five fails; zero passes whenever the params are valid.
    /// </summary>
    [SerializeField] private int m_deckCount = 6;

    public override bool Check()
    {
        object[] l_params = Voice.Instance.ActiveParams;
        if (l_params == null || l_params.Length != 2)
        {
            return false;
        }

        Card l_target = l_params[0] as Card;
        if (l_target == null)
        {
            return false;
        }

        DeckBuilderMode l_deckBuilderMode = l_params[1] as DeckBuilderMode;
        if (l_deckBuilderMode == null)
        {
            return false;
        }

        bool l_encounterCardsMode = l_deckBuilderMode is EncounterDeckBuilderMode;
        bool l_equipmentCardsMode = l_deckBuilderMode is EquipmentDeckBuilderMode;
        if (!l_encounterCardsMode && !l_equipmentCardsMode)
        {
            return false;
        }

        List<ChallengeData> l_userProfileChallenges = ProfileManager.Instance.Profile.ChallengeData;
        int l_usages = 0;

        // A challenge counts at most once, however many copies of the card its deck holds.
        for (int i = 0; i < l_userProfileChallenges.Count; i++)
        {
            ChallengeData l_challengeData = l_userProfileChallenges[i];
            List<CardData> l_cards;

            if (l_encounterCardsMode)
            {
                l_cards = l_challengeData.PlayerDeckData.EncounterCardData;
                if (this.Check(l_target.CardData.Id, l_cards))
                {
                    l_usages++;
                }
            }
            else if (l_equipmentCardsMode)
            {
                l_cards = l_challengeData.PlayerDeckData.EquipmentCardData;
                if (this.Check(l_target.CardData.Id, l_cards))
                {
                    l_usages++;
                }
            }
            else
            {
                throw new System.NotSupportedException();
            }
        }

        return l_usages >= m_deckCount;
    }

    /// <summary>
    /// Linear scan by id that returns on the first match; an empty list gives false.
    /// </summary>
    private bool Check(string a_cardId, List<CardData> a_cards)
    {
        for (int i = 0, l = a_cards.Count; i < l; i++)
        {
            if (a_cardId == a_cards[i].Id)
            {
                return true;
            }
        }

        return false;
    }
}
