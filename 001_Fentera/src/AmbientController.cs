/*
 * Plays an ambient sound from the attached AudioSource on a coroutine that starts each time the
 * component is enabled. Each pass waits a random delay, can swap in a clip from the sound set,
 * applies random pitch and volume scaled by the source's own settings, and then fades in and out.
 * The volume and pitch read in OnEnable act as reference values, and OnDisable writes them back
 * and stops the coroutine. With retrigger off, the sound plays once per enable.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AmbientController : MonoBehaviour
{
	[SerializeField]
	private SoundSet m_soundSet;
	[SerializeField]
	private float m_delayMin;
	[SerializeField]
	private float m_delayMax;
	[SerializeField]
	private float m_volumeScalarMin = 1.0f;
	[SerializeField]
	private float m_volumeScalarMax = 1.0f;
	[SerializeField]
	private float m_fadeInDuration;
	[SerializeField]
	private float m_fadeOutDuration;
	[SerializeField]
	private bool m_retrigger;
	[SerializeField]
	private float m_pitchScalarMin = 1.0f;
	[SerializeField]
	private float m_pitchScalarMax = 1.0f;

	private AudioSource m_audioSource;
	private float m_referenceVolume = 1.0f;
	private float m_referencePitch = 1.0f;
	private Coroutine m_fadeIn;

	public float PitchRandom { get { return Random.Range(m_pitchScalarMin, m_pitchScalarMax); } }

	public float VolumeRandom { get { return Random.Range(m_volumeScalarMin, m_volumeScalarMax); } }

	public SoundSet SoundSet { get { return m_soundSet; } }

	private void Awake()
	{
		m_audioSource = GetComponent<AudioSource>();
	}

	private void OnEnable()
	{
		// Captured before Play starts, so the random scalars multiply the authored values rather
		// than values left over from an earlier pass.
		m_referenceVolume = m_audioSource.volume;
		m_referencePitch = m_audioSource.pitch;
		StartCoroutine(Play());
	}

	private void OnDisable()
	{
		m_audioSource.volume = m_referenceVolume;
		m_audioSource.pitch = m_referencePitch;
		StopAllCoroutines();
	}

	private IEnumerator Play()
	{
		// Falls back to 1 second when no clip is assigned; the selected clip's length replaces
		// this once the sound set yields one.
		float clipLength = (m_audioSource.clip != null) ? m_audioSource.clip.length : 1.0f;

		while (true)
		{
			// The wait is skipped when both bounds are zero; for example, min 2 and max 5 wait
			// somewhere between 2 and 5 seconds.
			if (m_delayMin > 0 || m_delayMax > 0)
			{
				float delay = Random.Range(m_delayMin, m_delayMax);
				yield return new WaitForSeconds(delay);
			}

			if (m_soundSet != null)
			{
				AudioClip audioClip = m_soundSet.SelectClip();
				if (audioClip != null)
				{
					clipLength = audioClip.length;
					m_audioSource.clip = audioClip;
				}
			}

			float pitchRandom = PitchRandom * m_referencePitch;
			float volumeRandom = VolumeRandom * m_referenceVolume;

			m_audioSource.pitch = pitchRandom;
			// With a fade-in, the source starts silent, so the first frame does not play at full
			// volume.
			m_audioSource.volume = (m_fadeInDuration > 0.0f) ? 0.0f : volumeRandom;

			m_audioSource.Play();

			if (m_fadeInDuration > 0)
			{
				// The fade cannot outlast real playback time, which is clip length divided by
				// pitch; for example, a 4 s clip at pitch 2 lasts 2 s, so a 3 s fade-in is cut to
				// 2 s.
				float fadeInRemain = Mathf.Min(m_fadeInDuration, clipLength / pitchRandom);
				float oofadeInDuration = 1.0f / fadeInRemain;

				while (fadeInRemain > 0)
				{
					// Volume rises linearly from 0 toward volumeRandom as the remaining time
					// counts down.
					m_audioSource.volume = (1.0f - fadeInRemain * oofadeInDuration) * volumeRandom;
					fadeInRemain -= Time.deltaTime;
					yield return null;
				}
			}

			// Looping sources have no end to fade toward, so they skip the fade-out.
			if (m_fadeOutDuration > 0.0f && !m_audioSource.loop)
			{
				// Real seconds left in the clip; for example, a 10 s clip at time 1 s and pitch 1
				// leaves 9 s, so a 2 s fade-out first waits 7 s.
				float remainingTimeInClip = (clipLength - m_audioSource.time) / pitchRandom;
				float fadeOutRemain = m_fadeOutDuration;

				float delayToFadeOut = remainingTimeInClip - fadeOutRemain;
				if (delayToFadeOut > 0.0f)
				{
					yield return new WaitForSeconds(delayToFadeOut);
				}
				else
				{
					// When too little time is left for the full fade, it runs over whatever time
					// remains.
					fadeOutRemain = remainingTimeInClip;
				}

				float oofadeOutDuration = 1.0f / fadeOutRemain;
				while (fadeOutRemain >= 0)
				{
					m_audioSource.volume = fadeOutRemain * oofadeOutDuration * volumeRandom;
					fadeOutRemain -= Time.deltaTime;
					yield return null;
				}

				// Forces exact silence, since the last step of the loop leaves a small positive
				// volume.
				m_audioSource.volume = 0.0f;
			}

			if (m_retrigger)
			{
				// Waits out the rest of the clip before the next delay, so a retrigger does not
				// cut off the sound still playing.
				float secondsRemaining = (clipLength - m_audioSource.time) / pitchRandom;
				if (secondsRemaining > 0)
				{
					yield return new WaitForSeconds(secondsRemaining);
				}
			}
			else
			{
				break;
			}
		}
	}
}
