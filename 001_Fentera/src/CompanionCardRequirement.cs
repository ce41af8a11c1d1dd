using System.Collections.Generic;
using Fentera.Data;
using UnityEngine;

/// <summary>
/// Sits on a card that may only go into a deck alongside one of the given companions. The
/// companion is the one chosen in the current challenge's companion deck.
/// </summary>
public class CompanionCardRequirement : MonoBehaviour, IDeckRequirement
{
    /// <summary>
    /// The companions that allow the card; any one of the flags is enough.
    /// </summary>
    [SerializeField]
    private CompanionType m_companionTypes;

    public IStringLibraryReader FailureText
    {
        get { return DeckBuilder.Instance != null ? DeckBuilder.Instance.CompanionRequirementText : null; }
    }

    public object[] FailureTextParams
    {
        get { return new object[] { m_companionTypes.ToString() }; }
    }

    /// <summary>
    /// True when a chosen companion matches. Without a challenge the player's equipped companion
    /// is checked instead.
    /// </summary>
    public bool Check(Card a_card)
    {
        CompanionType chosen = GetChosenCompanionTypes();
        return (chosen & m_companionTypes) != 0;
    }

    private static CompanionType GetChosenCompanionTypes()
    {
        CompanionType mask = 0;
        Challenge challenge = Challenge.Instance;
        if (challenge != null && challenge.Data != null && challenge.PlayerDeckData != null)
        {
            List<CardData> companions = challenge.PlayerDeckData.CompanionCardData;
            for (int i = 0; i < companions.Count; i++)
            {
                CompanionCard companion = AssetManager.Instance.Cards.GetById(companions[i].Id) as CompanionCard;
                if (companion != null)
                {
                    mask |= companion.CompanionTypeMask;
                }
            }
            return mask;
        }

        if (Player.Instance != null && Player.Instance.CompanionCard != null)
        {
            mask = Player.Instance.CompanionCard.CompanionTypeMask;
        }
        return mask;
    }
}
