/*
 * Represents a timed audio mixer snapshot. It holds the snapshot with its duration and fade times,
 * and records the unscaled time when it is built. Update reports whether the snapshot should still
 * be held, and IsPlaying asks SoundManager whether it currently holds this effect.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

[System.Serializable]
public class SoundMixerSnapshotEffect
{
    private AudioMixerSnapshot m_snapshot;
    private float m_duration;
    private float m_fadeInDuration;
    private float m_fadeOutDuration;
    private float m_time;

    public SoundMixerSnapshotEffect(AudioMixerSnapshot a_snapshot, float a_duration, float a_fadeInDuration, float a_fadeOutDuration)
    {
        m_snapshot = a_snapshot;
        m_duration = a_duration;
        m_fadeInDuration = a_fadeInDuration;
        m_fadeOutDuration = a_fadeOutDuration;

        // Unscaled time is used so that pausing or changing Time.timeScale doesn't stretch the
        // effect.
        m_time = Time.unscaledTime;
    }

    public AudioMixerSnapshot Snapshot{ get { return m_snapshot; } }
    public float Duration { get{ return m_duration; } }
    public float FadeInDuration { get{ return m_fadeInDuration; } }
    public float FadeOutDuration { get{ return m_fadeOutDuration; } }

    public bool IsPlaying { get{ return SoundManager.Instance && SoundManager.Instance.Contains(this); } }

    public bool Update()
    {
        // The effect ends early enough to leave room for its fade-out. For example, duration 5 and
        // fade-out 1 give false once more than 4 seconds have passed. A duration of zero or less
        // never ends here.
        if (m_duration > 0f && Time.unscaledTime - m_time > m_duration - m_fadeOutDuration)
            return false;
        
        return true;
    }
}
