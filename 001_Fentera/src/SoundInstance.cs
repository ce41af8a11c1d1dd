/*
 * Applies relative volume and pitch multipliers to an AudioSource, scaling reference values
 * captured from the source rather than its live ones. References are captured on enable or first
 * use and written back on disable, so the next enable recaptures them.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundInstance : MonoBehaviour
{
	[SerializeField]
	[HideInInspector]
	private SoundChannel.Type m_channelType;

	private float m_referenceVolume;

	private float m_referencePitch;

	private bool m_wasPlaying;

	private bool m_hasReference;

	private bool m_paused;

	private AudioSource m_audioSource;

	private float m_volume = 1f;

	private float m_pitch = 1f;

	public AudioSource AudioSource
	{
		get
		{
			// ReferenceEquals checks only for a missing cache and skips Unity's overloaded null
			// comparison.
			if (object.ReferenceEquals(m_audioSource, null))
			{
				m_audioSource = GetComponent<AudioSource>();
			}
			return m_audioSource;
		}
	}

	public float Volume
	{
		get
		{
			return m_volume;
		}
		set
		{
			m_volume = value;
			UpdateVolume();
		}
	}

	public float Pitch
	{
		get
		{
			return m_pitch;
		}
		set
		{
			m_pitch = value;
			UpdatePitch();
		}
	}

	public bool Paused
	{
		get
		{
			return m_paused;
		}
		set
		{
			bool alreadyPaused = m_paused;
			m_paused = value;
			AudioSource audioSource = AudioSource;
			if (value)
			{
				// Only the first pause records whether it was playing, since repeated pauses would
				// otherwise read the already paused source as stopped.
				if (!alreadyPaused)
				{
					m_wasPlaying = audioSource.isPlaying;
				}
				audioSource.Pause();
			}
			else if (m_wasPlaying)
			{
				audioSource.Play();
			}
		}
	}

	private void OnEnable()
	{
		if (!m_hasReference)
		{
			CacheValues();
		}
	}

	private void OnDisable()
	{
		RestoreValues();
	}

	private void CacheValues()
	{
		AudioSource audioSource = AudioSource;
		m_referenceVolume = audioSource.volume;
		m_referencePitch = audioSource.pitch;
		m_hasReference = true;
	}

	private void RestoreValues()
	{
		AudioSource audioSource = AudioSource;
		audioSource.volume = m_referenceVolume;
		audioSource.pitch = m_referencePitch;
		m_hasReference = false;
	}

	private void UpdateVolume()
	{
		if (!m_hasReference)
		{
			CacheValues();
		}
		AudioSource audioSource = AudioSource;
		// With a reference volume of 0.8 and Volume 0.5, the source plays at 0.4.
		audioSource.volume = m_referenceVolume * m_volume;
	}

	private void UpdatePitch()
	{
		if (!m_hasReference)
		{
			CacheValues();
		}
		AudioSource audioSource = AudioSource;
		audioSource.pitch = m_referencePitch * m_pitch;
	}
}
