/*
 * Holds music-specific tuning read by MusicManager.CrossFade and NextTrack: fade times, target
 * volume, output mixer group and a delay after each clip before the next track.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MusicSet : SoundSet
{
	[SerializeField]
	private float m_nextTrackDelay;

	[SerializeField]
	private AudioMixerGroup m_audioMixerGroup;

	[SerializeField]
	private float m_fadeInTime = 3f;

	[SerializeField]
	private float m_fadeOutTime = 3f;

	[SerializeField]
	[Range(0f, 1f)]
	private float m_volume = 1f;

	public float FadeOutTime => m_fadeOutTime;

	public float FadeInTime => m_fadeInTime;

	public float NextTrackDelay => m_nextTrackDelay;

	public float Volume => m_volume;

	public AudioMixerGroup MixerGroup => m_audioMixerGroup;
}
