/*
 * Cycles the Light's cookie through a texture array at m_fps frames per second and wraps back to
 * the first texture after the last.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class AnimatedLightCookie : MonoBehaviour
{
	[SerializeField]
	private Texture2D[] m_cookies;
	[SerializeField]
	private int m_fps = 15;

	private Light m_light;
	private float m_secondsUntilChange;
	private int m_currentCookieIndex;

	private void Start()
	{
		m_light = GetComponent<Light>();

		if (m_light == null)
		{
			enabled = false;
			return;
		}

		// A zero rate leaves the timer at 0, and Update then does nothing until the rate becomes
		// nonzero.
		m_secondsUntilChange = (m_fps != 0) ? (1.0f / m_fps) : 0.0f;

		if (m_cookies.Length > 0)
		{
			m_currentCookieIndex = 0;
			m_light.cookie = m_cookies[m_currentCookieIndex];
		}
	}

	private void Update()
	{
		// Clamped each frame, so a negative inspector value counts as zero.
		m_fps = Mathf.Clamp(m_fps, 0, int.MaxValue);
		if (m_fps == 0 || m_cookies.Length == 0)
		{
			return;
		}

		m_secondsUntilChange -= Time.deltaTime;
		// Loops so that a long frame advances several cookies; for example, at 15 fps a 0.2 s
		// frame steps three times.
		while (m_secondsUntilChange <= 0.0f)
		{
			m_secondsUntilChange += 1.0f / m_fps;

			++m_currentCookieIndex;
			if (m_currentCookieIndex >= m_cookies.Length)
			{
				m_currentCookieIndex = 0;
			}
			m_light.cookie = m_cookies[m_currentCookieIndex];
		}
	}
}
