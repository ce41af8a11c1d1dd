using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using Fentera.Annotations;
using Fentera.Data;

/// <summary>
/// Addon extension for the ability to add challenges to the profile
/// </summary>
public class ChallengeAddon : Addon {

    [SerializeField, AssetLinkType(typeof(ChallengeCard))]
    private CardLink m_challengeCard;

    /// <summary>
    /// Always yields exactly one card: the linked challenge card.
    /// </summary>
    public override IEnumerable<Card> StartingCards {
        get {
            yield return m_challengeCard.Resolve();
        }
    }

    public Card ChallengeCard { get { return m_challengeCard.Resolve(); } }

    /// <summary>
    /// Counts as added when the profile holds a challenge whose id matches the linked card's id. An
    /// empty challenge list means the challenge has not been added.
    /// </summary>
    public override bool HasBeenAdded(ProfileData a_data)
    {
        if (a_data.ChallengeData.Count > 0)
        {
            // Try and find the challenge in the challenge data
            ChallengeData challenge = a_data.ChallengeData.FirstOrDefault((c) => c.Id == m_challengeCard.Id);
            return challenge != null;
        }

        return false;
    }

    /// <summary>
    /// Adds nothing unless HasMetRequirements passes. The new challenge's attempt and completion
    /// counts start at zero, whatever the prefab data holds.
    /// </summary>
    public override bool AddToProfile(ProfileData a_data)
    {
        if (HasMetRequirements(a_data))
        {
            ChallengeCard card = m_challengeCard.Resolve() as ChallengeCard;

            ChallengeData newChallenge = new ChallengeData(card.ChallengePrefab.Data);
            //none of this data should actually be set from cards.
            newChallenge.TimesAttempted = 0;
            newChallenge.TimesCompleted = 0;

            // Runtime changes are not applied to the asset
            a_data.ChallengeData.Add(newChallenge);
            return true;
        }

        return false;
    }
}
