/*
 * Keeps the map's light cookie and intensity in step with the highest available challenge tier,
 * reacting to ChallengeMap and its unlock sequence. Subscriptions happen in Start, after
 * ChallengeMap has set its instance in Awake. Before unlocks play, the previous tier's cookie is
 * applied at once. On completion the light blends to the current tier, and if the tier changed the
 * intensity tween replays.
 */
using UnityEngine;

public class ChallengeMapLighting : MonoBehaviour
{
	[SerializeField]
	private MapBoardCookieManager m_cookieManager;

	[SerializeField]
	private TweenLightIntensity m_lightIntensityTween;

	[SerializeField]
	private float m_lightingBlendTime = 1f;

	public float LightIntensity
	{
		get
		{
			return m_cookieManager.Light.intensity;
		}
		set
		{
			m_cookieManager.Light.intensity = value;
		}
	}

	private void Start()
	{
		ChallengeMap.Instance.OnUpdateState += OnChallengeMapUpdateState;
		ChallengeMap.Instance.UnlockSequence.OnPrepareUnlocks += OnPrepareUnlocks;
		ChallengeMap.Instance.UnlockSequence.OnComplete_Lighting += OnComplete;
	}

	/// <summary>
	/// A tier without a lighting map blends to no cookie.
	/// </summary>
	private void BlendToTier(ChallengeTier a_tier)
	{
		if (a_tier.HasLightingMap)
		{
			m_cookieManager.BlendToCookie(a_tier.MapLightingCookie, m_lightingBlendTime);
		}
		else
		{
			m_cookieManager.BlendToCookie(null, m_lightingBlendTime);
		}
	}

	private void OnChallengeMapUpdateState(Fentera.Data.ChallengeResultData a_lastChallengeResult, ChallengeMap.StateData a_mapState)
	{
		BlendToTier(a_mapState.LastHighestAvailableTier);
	}

	private void OnPrepareUnlocks(ChallengeMap.StateData a_stateData)
	{
		if (a_stateData.LastHighestAvailableTier.HasLightingMap)
		{
			// Applied without blending, so the later blend starts from the old tier's look.
			m_cookieManager.SetCookie(a_stateData.LastHighestAvailableTier.MapLightingCookie);
		}
	}

	private void OnComplete(ChallengeMap.StateData a_stateData)
	{
		ChallengeTier highestAvailableTier = ChallengeManager.Instance.ChallengeSet.GetHighestAvailableTier(ProfileManager.Instance.Profile.ChallengeData);
		if (a_stateData.LastHighestAvailableTier != highestAvailableTier)
		{
			// Reset first so the tween replays from its start rather than carrying on from where
			// it stopped.
			m_lightIntensityTween.ResetToBeginning();
			m_lightIntensityTween.PlayForward();
		}
		BlendToTier(highestAvailableTier);
	}
}
