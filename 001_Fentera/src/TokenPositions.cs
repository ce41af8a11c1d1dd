/*
 * Holds the scene anchor points for tokens, such as the challenge gold and silver spots and their
 * hover spots, the bowl slots and a floater, and registers itself with the TokenManager for as
 * long as it exists. Registration happens only in Awake, so if no manager exists at that moment
 * this object is never registered.
 */
using UnityEngine;

public class TokenPositions : MonoBehaviour
{
	public Transform ChallengeGoldPosition { get { return m_challengeGoldPosition; } }
	public Transform ChallengeGoldHoverPosition { get { return m_challengeGoldHoverPosition; } }
	public Transform ChallengeSilverPosition { get { return m_challengeSilverPosition; } }
	public Transform ChallengeSilverHoverPosition { get { return m_challengeSilverHoverPosition; } }
	public Transform[] BowlPositions { get { return m_bowlPositions; } }
	public TokenFloater TokenFloater { get { return m_tokenFloater; } }

	[SerializeField]
	private Transform m_challengeGoldPosition;
	[SerializeField]
	private Transform m_challengeGoldHoverPosition;
	[SerializeField]
	private Transform m_challengeSilverPosition;
	[SerializeField]
	private Transform m_challengeSilverHoverPosition;
	[SerializeField]
	private Transform[] m_bowlPositions;
	[SerializeField]
	private TokenFloater m_tokenFloater;

	private void Awake()
	{
		RegisterWithManager();
	}

	private void OnDestroy()
	{
		DeregisterWithManager();
	}

	private void RegisterWithManager()
	{
		if (TokenManager.Instance != null)
		{
			TokenManager.Instance.RegisterCardTablePositions(this);
		}
	}

	private void DeregisterWithManager()
	{
		if (TokenManager.Instance != null)
		{
			TokenManager.Instance.DeRegisterCardTablePositions(this);
		}
	}

	/// <summary>
	/// Clamps the index into the array, e.g. with 3 bowls index 5 gives slot 2 and index -1 gives
	/// slot 0; at least one bowl position must be assigned.
	/// </summary>
	public Transform GetBowlPosition(int a_index)
	{
		return BowlPositions[Mathf.Clamp(a_index, 0, BowlPositions.Length - 1)];
	}
}
