using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Fentera.Data;

/// <summary>
/// One piece of content in an addon set. Subclasses say what the addon gives and how it is added to
/// a profile; AddonManager adds it once its set is unlocked.
/// </summary>
public abstract class Addon : MonoBehaviour, IAsset
{
    [SerializeField]
    private string m_id;

    [SerializeField, HideInInspector]
    private string m_assetGuid;

    /// <summary>
    /// A challenge the player must complete before the addon is added; none means no requirement.
    /// </summary>
    [SerializeField, AssetLinkType(typeof(ChallengeCard))]
    private CardLink m_specificChallenge = new CardLink();

    public string AssetId
    {
        get { return m_id; }
        set { m_id = value; }
    }

    public string AssetGuid
    {
        get { return m_assetGuid; }
    }

    /// <summary>
    /// The challenge card that must be completed first, or null when there is none.
    /// </summary>
    public Card SpecificChallenge
    {
        get
        {
            if (m_specificChallenge == null || m_specificChallenge.IsNull)
            {
                return null;
            }
            return m_specificChallenge.Resolve();
        }
    }

    /// <summary>
    /// The cards this addon brings into the game.
    /// </summary>
    public abstract IEnumerable<Card> StartingCards { get; }

    /// <summary>
    /// Whether the addon's content is already in the profile.
    /// </summary>
    public abstract bool HasBeenAdded(ProfileData a_data);

    /// <summary>
    /// Adds the addon's content to the profile; returns true if anything was added.
    /// </summary>
    public abstract bool AddToProfile(ProfileData a_data);

    /// <summary>
    /// True when no challenge is required, or the profile has completed the required challenge at
    /// least once. A missing profile meets no requirement.
    /// </summary>
    public bool HasMetRequirements(ProfileData a_data)
    {
        if (m_specificChallenge == null || m_specificChallenge.IsNull)
        {
            return true;
        }

        if (a_data == null || a_data.ChallengeData == null)
        {
            return false;
        }

        string challengeId = m_specificChallenge.Id;
        return a_data.ChallengeData.Any(c => c.Id == challengeId && c.TimesCompleted > 0);
    }

    /// <summary>
    /// True when an unlocked addon set holds this addon.
    /// </summary>
    public bool IsAvailable()
    {
        if (AssetManager.Instance == null)
        {
            return false;
        }

        foreach (AddonSet set in AddonSet.AllAddonSets)
        {
            if (set.AddonLinks.Any(l => l != null && l.Id == AssetId) && set.IsUnlocked)
            {
                return true;
            }
        }

        return false;
    }
}
