/*
 * Plays the top of a stack of sound sets, switching entries by cross-fading from one SoundGroup in
 * m_channels to the next in round-robin order. Push, Replace and Pop edit the stack and restart
 * CrossFade, which snapshots the outgoing entry so that a later Pop resumes it in place. NextTrack
 * advances sets that neither loop nor play once: it cross-fades the same entry onto a fresh clip
 * and then chains itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicManager : MonoBehaviour, IGlobalSingleton
{
	private class StackEntry
	{
		public SoundSet soundSet;

		public SoundGroup.SoundGroupState state;

		public float nextTrackDelayRemaining = -1f;
	}

	[SerializeField]
	private SoundGroup[] m_channels;

	[SerializeField]
	private float m_crossFadeTime;

	[SerializeField]
	private bool m_debugStack;

	private static MusicManager m_instance;

	private int m_currentChannel;

	private List<StackEntry> m_musicStack = new List<StackEntry>();

	private Coroutine m_crossFade;

	private Coroutine m_nextTrack;

	/// <summary>
	/// Holds a Time.unscaledTime value set by NextTrack, or -1 when no delay is pending.
	/// </summary>
	private float m_nextTrackDelayRemaining;

	public static MusicManager Instance => m_instance;

	public SoundGroup CurrentChannel => m_channels[m_currentChannel];

	public SoundSet CurrentMusic
	{
		get
		{
			if (m_musicStack.Count <= 0)
			{
				return null;
			}
			return m_musicStack[m_musicStack.Count - 1].soundSet;
		}
	}

	private StackEntry Current
	{
		get
		{
			if (m_musicStack.Count <= 0)
			{
				return null;
			}
			return m_musicStack[m_musicStack.Count - 1];
		}
	}

	private void Awake()
	{
		m_instance = this;
	}

	private void OnDestroy()
	{
		m_instance = null;
	}

	private IEnumerator CrossFade(StackEntry a_lastStack, StackEntry a_nextStack, bool a_nextTrack)
	{
		// On an automatic advance this runs nested inside the NextTrack coroutine, so stopping
		// m_nextTrack here would stop itself.
		if (!a_nextTrack && m_nextTrack != null)
		{
			StopCoroutine(m_nextTrack);
			m_nextTrack = null;
		}
		// Sets that are not MusicSet fall back to m_crossFadeTime, volume 1 and no delay.
		MusicSet lastMusicSet = ((a_lastStack == null) ? null : (a_lastStack.soundSet as MusicSet));
		MusicSet nextMusicSet = ((a_nextStack == null) ? null : (a_nextStack.soundSet as MusicSet));
		float fadeOutTime = ((lastMusicSet != null) ? lastMusicSet.FadeOutTime : m_crossFadeTime);
		float fadeInTime = ((nextMusicSet != null) ? nextMusicSet.FadeInTime : m_crossFadeTime);
		float lastVolume = ((lastMusicSet != null) ? lastMusicSet.Volume : 1f);
		float targetVolume = ((nextMusicSet != null) ? nextMusicSet.Volume : 1f);
		float nextTrackDelay = ((nextMusicSet != null) ? nextMusicSet.NextTrackDelay : 0f);
		SoundGroup lastChannel = m_channels[m_currentChannel];
		// With two channels the fades alternate 0, 1, 0.
		m_currentChannel++;
		m_currentChannel %= m_channels.Length;
		SoundGroup nextChannel = m_channels[m_currentChannel];
		if (a_nextStack != null)
		{
			// A resumed entry gets its saved clips, positions and leftover delay back; otherwise
			// the set is assigned afresh from the start of its clips.
			if (a_nextStack.state != null && !a_nextTrack)
			{
				nextChannel.State = a_nextStack.state;
				if (a_nextStack.nextTrackDelayRemaining > 0f)
				{
					nextTrackDelay = a_nextStack.nextTrackDelayRemaining;
				}
			}
			else
			{
				nextChannel.SoundSet = a_nextStack.soundSet;
				a_nextStack.state = null;
			}
		}
		if (nextMusicSet != null && nextMusicSet.MixerGroup != null)
		{
			nextChannel.Group = nextMusicSet.MixerGroup;
		}
		SoundGroup channelIn = nextChannel;
		SoundGroup channelOut = lastChannel;
		channelIn.Volume = 0f;
		channelIn.Play();
		float inTimeRemaining = fadeInTime;
		float outTimeRemaining = fadeOutTime;
		// A zero fade time gives 0, so that side jumps straight to its end volume.
		float ooFadeInTime = ((fadeInTime == 0f) ? 0f : (1f / fadeInTime));
		float ooFadeOutTime = ((fadeOutTime == 0f) ? 0f : (1f / fadeOutTime));
		while (inTimeRemaining > 0f || outTimeRemaining > 0f)
		{
			yield return null;
			// Unscaled time keeps fades moving at timeScale 0, and the 1/30 s fallback makes sure
			// the loop ends. With fadeInTime 3 and 1.5 s gone, the in channel is at half of
			// targetVolume.
			float deltaTime = ((Time.unscaledDeltaTime > 0f) ? Time.unscaledDeltaTime : 0.033333335f);
			inTimeRemaining = Mathf.Max(0f, inTimeRemaining - deltaTime);
			outTimeRemaining = Mathf.Max(0f, outTimeRemaining - deltaTime);
			channelIn.Volume = (1f - inTimeRemaining * ooFadeInTime) * targetVolume;
			channelOut.Volume = outTimeRemaining * ooFadeOutTime * lastVolume;
			if (a_lastStack != null && !a_nextTrack)
			{
				// Saved every frame, so the entry keeps its latest position if a later Push or Pop
				// stops this fade.
				a_lastStack.state = channelOut.State;
				a_lastStack.nextTrackDelayRemaining = m_nextTrackDelayRemaining - Time.unscaledTime;
			}
		}
		channelIn.Volume = targetVolume;
		channelOut.Volume = 0f;
		if (a_lastStack != null && !a_nextTrack)
		{
			a_lastStack.state = channelOut.State;
			a_lastStack.nextTrackDelayRemaining = m_nextTrackDelayRemaining - Time.unscaledTime;
		}
		channelOut.Stop();
		channelOut.Clear();
		if (a_nextStack != null && a_nextStack.soundSet != null)
		{
			bool canLoop = a_nextStack.soundSet.CanLoop;
			if (!canLoop && !a_nextStack.soundSet.Once)
			{
				float fadeTime = ((nextMusicSet != null) ? nextMusicSet.FadeOutTime : m_crossFadeTime);
				m_nextTrack = StartCoroutine(NextTrack(fadeTime, nextTrackDelay));
			}
			nextChannel.Loop = canLoop;
		}
		else
		{
			m_nextTrackDelayRemaining = -1f;
		}
	}

	public void Replace(SoundSet a_music)
	{
		Push(a_music, a_replace: true);
	}

	/// <summary>
	/// lastStack is read before the clear so that Replace still fades out the old top.
	/// </summary>
	public void Push(SoundSet a_music, bool a_replace = false)
	{
		StackEntry lastStack = Current;
		if (a_replace)
		{
			m_musicStack.Clear();
		}
		StackEntry nextStack = new StackEntry
		{
			soundSet = a_music
		};
		m_musicStack.Add(nextStack);
		if (m_crossFade != null)
		{
			StopCoroutine(m_crossFade);
			m_crossFade = null;
		}
		m_crossFade = StartCoroutine(CrossFade(lastStack, nextStack, a_nextTrack: false));
	}

	public void Pop(SoundSet a_music)
	{
		// Matches the latest entry of that set. Only removing the top is audible, and an emptied
		// stack fades to no entry.
		int index = m_musicStack.FindLastIndex((StackEntry s) => s.soundSet == a_music);
		if (index < 0)
		{
			return;
		}
		StackEntry lastStack = Current;
		bool isCurrent = index == m_musicStack.Count - 1;
		m_musicStack.RemoveAt(index);
		if (isCurrent)
		{
			StackEntry nextStack = Current;
			if (m_crossFade != null)
			{
				StopCoroutine(m_crossFade);
				m_crossFade = null;
			}
			m_crossFade = StartCoroutine(CrossFade(lastStack, nextStack, a_nextTrack: false));
		}
	}

	private IEnumerator NextTrack(float a_fadeOutTime, float a_nextTrackDelay)
	{
		if (CurrentChannel.HasClip)
		{
			float waitTime = CurrentChannel.ClipRemaining;
			// With a delay the wait runs past the clip end; without one the switch starts a
			// fade-out early. A 60 s clip at 10 s with a 3 s fade waits 47 s.
			if (a_nextTrackDelay > 0f)
			{
				waitTime += a_nextTrackDelay;
				m_nextTrackDelayRemaining = Time.unscaledTime + a_nextTrackDelay;
			}
			else
			{
				waitTime -= a_fadeOutTime;
				m_nextTrackDelayRemaining = -1f;
			}
			if (m_debugStack)
			{
				Debug.Log("wait next track " + waitTime + " remaining " + CurrentChannel.ClipRemaining + " current track " + CurrentChannel.ClipName);
			}
			yield return new WaitForSecondsRealtime(waitTime);
			// The fresh CrossFade gives the channel a new clip and schedules the following
			// NextTrack.
			yield return CrossFade(Current, Current, a_nextTrack: true);
		}
	}

	public bool HasInstance => Instance != null;
}
