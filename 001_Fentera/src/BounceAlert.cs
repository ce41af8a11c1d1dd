/*
 * Bounces this object's scale in an endless tween for as long as it is enabled.
 */
using UnityEngine;

public class BounceAlert : MonoBehaviour
{
	[SerializeField]
	private Vector3 m_scale = Vector3.one;

	[SerializeField]
	private float m_duration = 1f;

	private GoTween m_tween;

	private void OnEnable()
	{
		if (m_tween != null)
		{
			m_tween.destroy();
		}
		base.transform.localScale = Vector3.one;
		// Scale is reset to one first, so each back-in cycle of m_duration seconds starts from the
		// same size.
		m_tween = Go.to(base.transform, m_duration, new GoTweenConfig().scale(m_scale).setEaseType(GoEaseType.BackIn).setIterations(-1));
	}

	private void OnDisable()
	{
		if (m_tween != null)
		{
			m_tween.destroy();
		}
	}
}
