/*
 * A challenge set is a Unity component whose tiers are the ChallengeTier components on the same
 * GameObject. These are fetched on Awake, or lazily when the cached array is empty. Its ID is the
 * GameObject name. The unlock queries turn a profile's challenge data into a completed count with
 * Challenge.GetCompletedCount and compare it with each tier's requisite, walking tiers in
 * component order. Static helpers search every set registered in the asset manager's challenge set
 * library.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fentera.Data;
using UnityEngine;

public class ChallengeSet : MonoBehaviour, IAsset, ISerializationCallbackReceiver
{

    [SerializeField, HideInInspector]
    private string m_assetGuid;

    [SerializeField]
    private bool m_assetVisible;

    /// <summary>
    /// Comes from the GameObject name, so renaming the object changes the ID that GetById looks up.
    /// </summary>
    public string AssetId { get { return name; } }
    public string AssetGuid { get { return m_assetGuid; } }

    private ChallengeTier[] m_challengeTiers;

    public ChallengeTier[] ChallengeTiers
    {
        get
        {
            // An empty array also triggers a re-fetch, so a set with no tiers calls GetComponents
            // on every access.
            if (m_challengeTiers == null || m_challengeTiers.Length == 0)
            {
                Init();
            }
            return m_challengeTiers;
        }
    }

    public IEnumerable<ChallengeCard> ChallengeCardPrefabs
    {
        get { foreach (var tier in ChallengeTiers)
        {
            foreach (var challengeCard in tier.ChallengeCardPrefabs)
        {
            yield return challengeCard;
        }
        } }
    }

    private void Awake()
    {
        Init();
    }

    /// <summary>
    /// Matches by reference and stops at the first hit. On failure the outputs stay null and -1.
    /// </summary>
    public static bool FindChallengeSetAndTierIndex(ChallengeTier a_challengeTier, out ChallengeSet a_challengeSet, out int a_challengeTierIndex)
    {
        a_challengeSet = null;
        a_challengeTierIndex = -1;

        foreach (var challengeSet in AllChallengeSets)
        {
            for (var challengeTierIndex = 0; challengeTierIndex < challengeSet.ChallengeTiers.Length; challengeTierIndex++)
            {
                var challengeTier = challengeSet.ChallengeTiers[challengeTierIndex];
                if (challengeTier == a_challengeTier)
                {
                    a_challengeSet = challengeSet;
                    a_challengeTierIndex = challengeTierIndex;
                    return true;
                }
            }
        }

        return false;
    }

    public void Init()
    {
        m_challengeTiers = GetComponents<ChallengeTier>();
    }

    /// <summary>
    /// The single tier is added as a new component, so its requisite starts at 0 and it is unlocked
    /// with no completed challenges. A fresh GUID is generated on each call.
    /// </summary>
    public void SetTierlessChallenges(List<CardLink> a_challengeCards)
    {
        m_assetGuid = Guid.NewGuid().ToString();
        m_challengeTiers = new ChallengeTier[1];

        var challengeTier = gameObject.AddComponent<ChallengeTier>();
        challengeTier.SetChallenges(a_challengeCards);
        m_challengeTiers[0] = challengeTier;
    }

    public ChallengeTier GetNextLockedTier(List<ChallengeData> a_challengeData)
    {
        // Example with requisites 0, 3 and 6 and four completed challenges: the tier with
        // requisite 6 is returned. Null means every tier is unlocked.
        var completedCount = Challenge.GetCompletedCount(a_challengeData);
        for (int i = 0; i < ChallengeTiers.Length; i++)
        {
            var tier = ChallengeTiers[i];
            if (!tier.IsUnlocked(completedCount))
            {
                return tier;
            }
        }

        return null;
    }

    public ChallengeTier GetHighestAvailableTier(List<ChallengeData> a_challengeData)
    {
        // Keeps the last unlocked tier in component order, which is the highest only when tiers
        // are ordered by requisite. With the example above it returns the requisite 3 tier, and it
        // returns null when no tier is unlocked.
        ChallengeTier highest = null;
        var completedCount = Challenge.GetCompletedCount(a_challengeData);
        for (int i = 0; i < ChallengeTiers.Length; i++)
        {
            ChallengeTier tier = ChallengeTiers[i];
            if (tier.IsUnlocked(completedCount))
            {
                highest = tier;
            }
        }

        return highest;
    }

    public bool IsChallengeUnlocked(Challenge a_challenge, List<ChallengeData> a_challengeData)
    {
        var completedCount = Challenge.GetCompletedCount(a_challengeData);
        foreach (var challengeTier in ChallengeTiers)
        {
            // A challenge counts as unlocked if any unlocked tier lists it, even when another tier
            // holding it is locked.
            if (challengeTier.IsUnlocked(completedCount) && challengeTier.ContainsChallenge(a_challenge))
            {
                return true;
            }
        }

        return false;
    }

    public static IEnumerable<ChallengeSet> AllChallengeSets { get { return AssetManager.Instance.ChallengeSets.Assets; } }
    public static IEnumerable<ChallengeTier> AllChallengeTiers { get { return AssetManager.Instance.ChallengeSets.Assets.SelectMany(s => s.ChallengeTiers); } }

    public void OnAfterDeserialize()
    {

    }

    public void OnBeforeSerialize()
    {

    }

}
