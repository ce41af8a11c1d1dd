/*
 * Cycles through m_playlist on the attached AudioSource, starting at a random track or the first
 * one depending on m_randStart.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Playlist : MonoBehaviour
{
	[SerializeField]
	private AudioClip[] m_playlist;

	private AudioSource m_audioSource;

	private int m_currentTrack;

	[SerializeField]
	private bool m_randStart = true;

	private void Awake()
	{
		m_audioSource = GetComponent<AudioSource>();
		m_currentTrack = (m_randStart ? Random.Range(0, m_playlist.Length) : 0);
		m_audioSource.clip = m_playlist[m_currentTrack];
	}

	public void StartPlayList()
	{
		if (!m_audioSource.isPlaying)
		{
			m_audioSource.Play();
			StartCoroutine(NextTrack());
		}
	}

	public void StopPlayList()
	{
		m_audioSource.Stop();
		StopAllCoroutines();
	}

	/// <summary>
	/// Each wake-up advances with wraparound only if playback has stopped, then sleeps for the
	/// clip's remaining scaled time. StopPlayList ends the loop by stopping all coroutines.
	/// </summary>
	private IEnumerator NextTrack()
	{
		while (true)
		{
			if (!m_audioSource.isPlaying)
			{
				m_currentTrack = (m_currentTrack + 1) % m_playlist.Length;
				m_audioSource.clip = m_playlist[m_currentTrack];
				m_audioSource.Play();
			}
			yield return new WaitForSeconds(m_audioSource.clip.length - m_audioSource.time);
		}
	}
}
