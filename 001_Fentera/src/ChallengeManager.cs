/*
 * Keeps the active challenge set for the game and answers profile-based questions about
 * challenges. A single scene instance registers itself as Instance on Awake. The current set
 * starts as the set whose ID is the ChallengeSet_Game name, and it can be switched by ID, which
 * also resets the challenge map. PopulateChallengeSets builds mod and DLC sets from available
 * challenge addons through InitAddonChallengeSet, and adds each to the asset manager's set library
 * when no set with that ID is registered yet. Completion counts come from the ChallengeData list
 * on ProfileManager's profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fentera.Data;
using UnityEngine;

public class ChallengeManager: MonoBehaviour
{
    /***********************************************************************
	* ENUM
	***********************************************************************/

    public enum ChallengeSetNames
    {
        ChallengeSet_Game,
        ChallengeSet_DLC,
        ChallengeSet_Mod,
        ChallengeSet_Endless,
        ChallengeSet_Customisation
    }

    /***********************************************************************
	* STATIC VARIABLES
	***********************************************************************/

    private static ChallengeManager m_instance;

    /***********************************************************************
	* DELEGATES
	***********************************************************************/

    internal static Action<Challenge> OnChallengeCompleted;


    /***********************************************************************
	* MEMBER VARIABLES
	***********************************************************************/

    [SerializeField]
    private CardSetLink m_defaultFallbackCardSet;

    [SerializeField]
    private float m_idleTime = 60.0f;

    /// <summary>
    /// Minimum number of completed challenges needed for CanCustomiseOnMap to return true.
    /// </summary>
    [SerializeField]
    private int m_mapCustomisationRequisites = 2;

    /// <summary>
    /// Null until ChallengeSet is first read or SetChallengeSet finds a set.
    /// </summary>
    private ChallengeSet m_currentChallengeSet;


    /***********************************************************************
	* PROPERTIES
	***********************************************************************/

    public static ChallengeManager Instance
    {
        get { return m_instance; }
    }

    /// <summary>
    /// Resolves the serialized link on each access.
    /// </summary>
    public CardSet DefaultFallbackCardSet
    {
        get { return m_defaultFallbackCardSet.Resolve(); }
    }

    public float IdleTime
    {
        get { return m_idleTime; }
    }

    /// <summary>
    /// Falls back lazily to the game set on first access, so reads before any SetChallengeSet call
    /// still return a set.
    /// </summary>
    public ChallengeSet ChallengeSet
    {
        get
        {
            if (m_currentChallengeSet == null)
            {
                m_currentChallengeSet = AssetManager.Instance.ChallengeSets.GetById(ChallengeSetNames.ChallengeSet_Game.ToString());
            }
            return m_currentChallengeSet;
        }
    }

    /// <summary>
    /// This is an iterator, so the current set is read when enumeration starts, not when the
    /// property is read. A SetChallengeSet call in between changes what is yielded.
    /// </summary>
    public IEnumerable<ChallengeCard> ChallengeCardPrefabs { get
    {
        var challengeSet = ChallengeSet;
        foreach (var challengeCardPrefab in challengeSet.ChallengeCardPrefabs)
        {
            yield return challengeCardPrefab;
        }
    } }

    /// <summary>
    /// Always reads the game set and ignores the current set. First() throws if that set has no
    /// tiers or its first tier has no cards.
    /// </summary>
    public ChallengeCard FirstCampaignChallengeCard
    {
        get { var challengeSet = AssetManager.Instance.ChallengeSets.GetById(ChallengeSetNames.ChallengeSet_Game.ToString()); return challengeSet.ChallengeTiers.First().ChallengeCardPrefabs.First(); }
    }


    /***********************************************************************
	* UNITY METHODS
	***********************************************************************/

    private void Awake()
    {
        m_instance = this;
    }

    /// <summary>
    /// Clears the static reference only when it still points to this object, so destroying an older
    /// instance does not clear a newer one registered by Awake.
    /// </summary>
    private void OnDestroy()
    {
        if(m_instance == this)
        {
            m_instance = null;
        }
    }


    /***********************************************************************
	* MEMBER METHODS
	***********************************************************************/

    public int NumChallenges(string a_setID)
    {
        // Returns 0 when no set has the given ID; otherwise counts the cards across all tiers of
        // that set.
        var challengeSet = AssetManager.Instance.ChallengeSets.GetById(a_setID);
        return challengeSet != null ? challengeSet.ChallengeCardPrefabs.Count() : 0;
    }

    public bool CanCustomiseOnMap()
    {
        // Example with the default requisite of 2: two or more completed challenges give true and
        // one gives false. With no ProfileManager the result is false.
        return ProfileManager.Instance != null && !(Challenge.GetCompletedCount(ProfileManager.Instance.Profile.ChallengeData) < m_mapCustomisationRequisites);
    }

    public int GetTimesCompleted(ChallengeCard a_ChallengeCard)
    {
        ChallengeData challengeData = null;
        if (ProfileManager.Instance != null)
        {
            // The profile entry is matched by the Id of the card's challenge prefab data. No
            // entry, or no ProfileManager, yields 0.
            challengeData = ProfileManager.Instance.Profile.ChallengeData.FirstOrDefault(c => c.Id == a_ChallengeCard.ChallengePrefab.Data.Id);
        }
        return challengeData == null ? 0 : challengeData.TimesCompleted;
    }

    public void SetChallengeSet(string a_setID)
    {
        // Null or empty IDs fall back to the game set name.
        if (string.IsNullOrEmpty(a_setID))
        {
            var defaultSetName = ChallengeSetNames.ChallengeSet_Game;
            a_setID = defaultSetName.ToString();

        }
        var challengeSet = AssetManager.Instance.ChallengeSets.GetById(a_setID);
        // An unknown ID leaves the current set and the map untouched. Only a found set replaces
        // the current one and resets the challenge map.
        if (challengeSet != null)
        {
            m_currentChallengeSet = challengeSet;
            ChallengeMap.Instance.ResetChallengeMap();
        }
    }

    public void PopulateChallengeSets()
    {
        var cardAssets = AssetManager.Instance.Cards;

        // The mod set takes addon challenges that are not bookmarked in the card assets, and the
        // DLC set takes those that are.
        var modChallengeSet = InitAddonChallengeSet(cardAssets, ChallengeSetNames.ChallengeSet_Mod, false, false);
        var dlcChallengeSet = InitAddonChallengeSet(cardAssets, ChallengeSetNames.ChallengeSet_DLC, true, false);

        var challengeSetLibrary = AssetManager.Instance.ChallengeSets;

        var modChallengesAsset = challengeSetLibrary.GetById(ChallengeSetNames.ChallengeSet_Mod.ToString());
        if (modChallengesAsset == null)
        {
            // The new set is added only when the library has no set with this ID yet.
            challengeSetLibrary.Add(modChallengeSet);
        }
        else
        {
            modChallengesAsset = modChallengeSet;
        }

        var dlcChallengesAsset = challengeSetLibrary.GetById(ChallengeSetNames.ChallengeSet_DLC.ToString());
        if (dlcChallengesAsset == null)
        {
            challengeSetLibrary.Add(dlcChallengeSet);
        }
        else
        {
            dlcChallengesAsset = modChallengeSet;
        }
    }

    public static ChallengeSet InitAddonChallengeSet(IAssetQuery<Card> a_cardAssets, ChallengeSetNames a_name, bool a_isBookmark, bool a_ignoreAddonLock)
    {
        // The GameObject is named after the set name, so the set's AssetId, which is read from
        // name, matches the ID used by GetById.
        var go = new GameObject();
        go.name = a_name.ToString();

        // Adding the component runs its Awake, which fetches ChallengeTier components. None exist
        // yet, so the tier comes from SetTierlessChallenges below.
        var challengeSet = go.AddComponent<ChallengeSet>();
        var challenges = new List<CardLink>();

        var availableChallengeCards = AddonManager.GetAvailableAddonsOfType<ChallengeAddon>(a_ignoreAddonLock);

        foreach (var availableChallengeCard in availableChallengeCards)
        {
            // A card is kept only when its bookmark state equals a_isBookmark, which splits addons
            // between the DLC and mod sets.
            if (a_cardAssets.IsBookmarked(availableChallengeCard.ChallengeCard) == a_isBookmark )
            {
                challenges.Add(new CardLink(availableChallengeCard.ChallengeCard));
            }
        }
        // All kept cards go into one tier, and the set also gets a new GUID.
        challengeSet.SetTierlessChallenges(challenges);
        return challengeSet;
    } 
}
