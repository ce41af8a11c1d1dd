using UnityEngine;

/// <summary>
/// A full-screen colour drawn over a camera's view, faded in and out over unscaled time so fades
/// also run while the game is paused.
/// </summary>
public class CameraFade : MonoBehaviour
{
	private Color m_fromColour = Color.clear;
	private Color m_toColour = Color.clear;
	private Color m_currentColour = Color.clear;
	private float m_duration;
	private float m_elapsed;
	private bool m_isFading;
	private Texture2D m_texture;

	/// <summary>
	/// Whether a fade is still running.
	/// </summary>
	public bool IsFading
	{
		get { return m_isFading; }
	}

	/// <summary>
	/// Fades from the current colour to a_colour over a_time seconds; a time of zero sets it at once.
	/// </summary>
	public void FadeToColor(Color a_colour, float a_time)
	{
		StartFade(a_colour, a_time);
	}

	/// <summary>
	/// Fades the current colour out to fully transparent.
	/// </summary>
	public void FadeOut(float a_time)
	{
		Color clear = m_currentColour;
		clear.a = 0.0f;
		StartFade(clear, a_time);
	}

	/// <summary>
	/// Removes the colour at once and stops any fade.
	/// </summary>
	public void ClearFade()
	{
		m_currentColour.a = 0.0f;
		m_toColour = m_currentColour;
		m_isFading = false;
	}

	private void StartFade(Color a_colour, float a_time)
	{
		m_fromColour = m_currentColour;
		m_toColour = a_colour;
		m_duration = Mathf.Max(0.0f, a_time);
		m_elapsed = 0.0f;

		if (m_duration <= 0.0f)
		{
			m_currentColour = m_toColour;
			m_isFading = false;
		}
		else
		{
			m_isFading = true;
		}
	}

	private void Update()
	{
		if (!m_isFading)
		{
			return;
		}

		m_elapsed += Time.unscaledDeltaTime;
		float t = Mathf.Clamp01(m_elapsed / m_duration);
		m_currentColour = Color.Lerp(m_fromColour, m_toColour, t);

		if (t >= 1.0f)
		{
			m_isFading = false;
		}
	}

	private void OnGUI()
	{
		if (m_currentColour.a <= 0.0f)
		{
			return;
		}

		if (m_texture == null)
		{
			m_texture = new Texture2D(1, 1);
			m_texture.SetPixel(0, 0, Color.white);
			m_texture.Apply();
		}

		Color previous = GUI.color;
		GUI.color = m_currentColour;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_texture, ScaleMode.StretchToFill);
		GUI.color = previous;
	}
}
