/*
 * A tier groups challenge cards behind a requisite count of completed challenges. It also carries
 * the map unlock effect name, the voice clip and an optional lighting cookie. Tiers live as
 * components on a ChallengeSet's GameObject, and the set tests them through IsUnlocked and
 * ContainsChallenge.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChallengeTier : MonoBehaviour, IVoiceClipOwner
{
    /***********************************************************************
    * EXPOSED MEMBER VARIABLES
    ***********************************************************************/

    [SerializeField]
    private int m_requisite;

    [AssetBundleLink(typeof (Texture2D), required: true)]
    [SerializeField]
    private string m_mapLightingCookie;

    [SerializeField]
    [AssetLinkType(typeof (ChallengeCard))]
    private List<CardLink> m_challengeCardLinks = new List<CardLink>();

    [SerializeField]
    private string m_challengeMapUnlockEffect;

    [SerializeField]
    private VoiceClip m_challengeMapUnlockVoiceClip;

    /***********************************************************************
    * MEMBER VARIABLES
    ***********************************************************************/

    private Texture2D m_cachedMapLightingCookie;

    /***********************************************************************
    * PROPERTIES
    ***********************************************************************/

	public int Requisite
    {
        get { return m_requisite; }
    }

	public string ChallengeMapUnlockEffect
    {
        get { return m_challengeMapUnlockEffect; }
    }

    public VoiceClip ChallengeMapUnlockVoiceClip
    {
        get { return m_challengeMapUnlockVoiceClip; }
    }

	public bool HasLightingMap
    {
        get { return !string.IsNullOrEmpty(m_mapLightingCookie); }
    }

    /// <summary>
    /// Loads through the asset bundle manager on each access rather than caching. HasLightingMap
    /// tells whether a cookie name is set at all.
    /// </summary>
    public Texture2D MapLightingCookie
    {
        get { return AssetBundleManager.Instance.LoadAsset<Texture2D>(m_mapLightingCookie); }
    }

	public IEnumerable<ChallengeCard> ChallengeCardPrefabs
    {
        get { return m_challengeCardLinks.Resolve().Cast<ChallengeCard>(); }
    }

	/// <summary>
	/// Counts links without resolving them.
	/// </summary>
	public int ChallengeCardPrefabCount
    {
        get { return m_challengeCardLinks.Count; }
    }


    /***********************************************************************
    * MEMBER METHODS
    ***********************************************************************/

    public bool IsUnlocked(int a_completedChallenges)
    {
        // Example: requisite 3 is unlocked at 3 or more completed challenges and locked at 2. The
        // default of 0 is unlocked for any non-negative count.
        return a_completedChallenges >= m_requisite;
    }

    public void SetChallenges(List<CardLink> a_challenges)
    {
        // Copies the list, so later changes to the caller's list do not affect the tier.
        m_challengeCardLinks = new List<CardLink>(a_challenges);
    }

    public bool ContainsChallenge(Challenge a_challenge)
    {
        // Resolves each link in turn and compares its card data Id with the challenge Id, stopping
        // at the first match.
        for (int i = 0; i < m_challengeCardLinks.Count; i++)
        {
            var challengeCardPrefab = m_challengeCardLinks[i].Resolve();
            if (challengeCardPrefab.CardData.Id == a_challenge.Id)
            {
                return true;
            }
        }

        return false;
    }

    public IEnumerable<IVoiceClip> VoiceClips
    {
        get
        {
            // Yields exactly one clip, the unlock voice clip, even when it is unset.
            yield return m_challengeMapUnlockVoiceClip;
        }
    }
}
