using System.Linq;
using Fentera.Data;
using Fentera.Platform.Models;
using UnityEngine;

/// <summary>
/// The card the player picks on the challenge map; it carries the challenge prefab that is built
/// when the card is chosen, and the silver reward token given for completing it.
/// </summary>
public class ChallengeCard : Card
{
    [SerializeField]
    private CardData m_cardData;

    [SerializeField]
    private Challenge m_challengePrefab;

    [SerializeField]
    private TokenOwner m_challengeRewardToken;

    [SerializeField]
    private StringLink m_description = new StringLink();

    [SerializeField]
    private bool m_isScored;

    [SerializeField]
    private PlatformPresence m_platformPresence;

    public override CardData CardData
    {
        get { return m_cardData; }
        protected set { m_cardData = value; }
    }

    public override CardType CardType
    {
        get { return CardType.Challenge; }
    }

    public Challenge ChallengePrefab
    {
        get { return m_challengePrefab; }
    }

    /// <summary>
    /// The silver token, given once the challenge has been completed.
    /// </summary>
    public TokenOwner ChallengeRewardToken
    {
        get { return m_challengeRewardToken; }
    }

    public string Description
    {
        get { return m_description.GetValue(StringLibrary); }
    }

    public bool IsScored
    {
        get { return m_isScored; }
    }

    public PlatformPresence PlatformPresence
    {
        get { return m_platformPresence; }
    }

    /// <summary>
    /// The gold token is the card's own token; the player holds it once its id is in the profile.
    /// </summary>
    public bool PlayerHasGoldToken
    {
        get
        {
            ProfileData profile = ProfileManager.Instance.Profile;
            return TokenOwner != null && profile.TokenOwners.Contains(TokenOwner.Id);
        }
    }

    /// <summary>
    /// The silver token is won by completing the challenge at least once.
    /// </summary>
    public bool PlayerHasSilverToken
    {
        get { return GetTimesCompleted() > 0; }
    }

    public int GetTimesCompleted()
    {
        return ChallengeManager.Instance.GetTimesCompleted(this);
    }

    /// <summary>
    /// Builds the challenge from the prefab, using the profile's record of it when there is one so
    /// that completions carry over.
    /// </summary>
    public Challenge CreateChallenge()
    {
        ChallengeData data = null;
        if (ProfileManager.Instance != null && ProfileManager.Instance.Profile != null)
        {
            data = ProfileManager.Instance.Profile.ChallengeData.FirstOrDefault(c => c.Id == m_challengePrefab.Id);
        }
        if (data == null)
        {
            data = m_challengePrefab.Data;
        }
        return Challenge.Create(m_challengePrefab, this, data);
    }
}
