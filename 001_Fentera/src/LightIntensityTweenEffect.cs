/*
 * Tweens a Light's intensity from m_value.x to m_value.y along m_curve over m_duration seconds, as
 * a coroutine restarted by each Play.
 */
using System.Collections;
using UnityEngine;

public class LightIntensityTweenEffect : TweenEffect
{
	[SerializeField]
	private Vector2 m_value;

	[SerializeField]
	private Light m_light;

	[SerializeField]
	private float m_duration = 1f;

	[SerializeField]
	private AnimationCurve m_curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

	private Coroutine m_process;

	public override bool IsActive => m_process != null;

	private void OnDestroy()
	{
		CleanUp();
	}

	private void OnDisable()
	{
		CleanUp();
	}

	private void CleanUp()
	{
		if (m_process != null)
		{
			StopCoroutine(m_process);
			m_process = null;
		}
	}

	public override void Play()
	{
		// Stops any earlier run first; a missing m_light falls back to a Light on this object.
		CleanUp();
		if (m_light == null)
		{
			m_light = GetComponent<Light>();
		}
		m_process = StartCoroutine(Process(m_light));
	}

	private IEnumerator Process(Light a_light)
	{
		if (a_light != null)
		{
			float time = Time.time;
			float val = 0f;
			// With a zero duration the loop is skipped and the end value is set at once.
			while (Time.time - time < m_duration)
			{
				float t = (Time.time - time) / m_duration;
				val = m_curve.Evaluate(t) * (m_value.y - m_value.x) + m_value.x;
				a_light.intensity = val;
				yield return null;
			}
			// The final sample is taken at exactly 1, so the light ends on the curve's end value.
			val = m_curve.Evaluate(1f) * (m_value.y - m_value.x) + m_value.x;
			a_light.intensity = val;
		}
		// IsActive stays true one frame past the end, and a null light still waits that frame.
		yield return null;
		m_process = null;
	}
}
