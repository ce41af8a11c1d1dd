/*
 * Plays one clip per activation. The clip is chosen from a SoundSet and played through a
 * SoundInstance, with random volume, pitch and start delay. OnEnable prepares the clip at zero
 * volume and schedules Play through Invoke. Play starts the audio and either fades the volume in
 * or sets it to full. Assigning emit ends playback with a fade-out or stops it at once.
 * m_hasPlayed, together with the AudioSource and SoundInstance state, drives IsDone, and OnDisable
 * resets the controller so that a later enable plays again. PreSimulate keeps the AudioSource time
 * in step with a timeline that is being scrubbed or jumped.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

[RequireComponent( typeof(AudioSource) )]
[RequireComponent( typeof(SoundInstance) )]
public class SoundEffectController : EffectController
{
    [SerializeField] private SoundSet m_soundSet;

    [SerializeField] private float m_volumeScalarMin = 1.0f;
    [SerializeField] private float m_volumeScalarMax = 1.0f;
    [SerializeField] private float m_pitchScalarMin = 1.0f;
    [SerializeField] private float m_pitchScalarMax = 1.0f;

    [SerializeField] private float m_delayMin;
    [SerializeField] private float m_delayMax;
    [SerializeField] private float m_fadeInDuration;
    [SerializeField] private float m_fadeOutDuration;

    private AudioSource m_audioSource;
    private float m_volume;
    private float m_volumeScalar;
    private bool m_hasPlayed;
    private SoundInstance m_soundInstance;
    private Coroutine m_fadeInCoroutine;

    public bool emit
    {
        set
        {
            // Any assignment, true or false, ends the sound: it cancels a pending Play, marks the
            // sound as played, halts a fade-in, and then fades out or stops.
            CancelInvoke( );
            m_hasPlayed = true;

            if ( m_fadeInCoroutine != null )
            {
                StopCoroutine( m_fadeInCoroutine );
                m_fadeInCoroutine = null;
            }

            if ( m_fadeOutDuration > 0.0f)
            {
                StartCoroutine( FadeOut( ) );
            }
            else
            {
                Stop( );
            }
        }
    }

    public override bool IsDone
    {
        get
        {
            // Done only after a play or stop has happened, the source is silent, the instance is
            // not paused, and the base controller agrees.
            return
                m_hasPlayed &&
                !m_audioSource.isPlaying &&
                !m_soundInstance.Paused &&
                base.IsDone;
        }
    }

    private SoundInstance SoundInstance
    {
        get
        {
            return m_soundInstance;
        }
    }

    public float Volume
    {
        set
        {
            // m_volume is the fade level from 0 to 1, scaled by the per-activation random scalar.
            // Example: a fade of 0.5 with a scalar of 0.8 sends 0.4.
            m_volume = value;
            m_soundInstance.Volume = m_volume * m_volumeScalar;
        }
    }

    private float Pitch
    {
        set
        {
            m_soundInstance.Pitch = value;
        }
    }

    public SoundSet SoundSet
    {
        get
        {
            return m_soundSet;
        }

        set
        {
            m_soundSet = value;
        }
    }

    public float PitchRandom
    {
        get
        {
            return UnityEngine.Random.Range( m_pitchScalarMin, m_pitchScalarMax );
        }
    }

    public float VolumeRandom
    {
        get
        {
            return UnityEngine.Random.Range( m_volumeScalarMin, m_volumeScalarMax);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // ReferenceEquals tests the C# reference directly, skipping UnityEngine.Object's
        // overloaded equality, so each component is looked up only while the field is unset.
        if ( object.ReferenceEquals( m_audioSource, null ) )
        {
            m_audioSource = GetComponent<AudioSource>();
        }

        if ( object.ReferenceEquals( m_soundInstance, null ) )
        {
            m_soundInstance = GetComponent<SoundInstance>();

            if ( object.ReferenceEquals( m_soundInstance, null ) )
            {
                m_soundInstance = gameObject.AddComponent<SoundInstance>();
            }
        }

        if ( !object.ReferenceEquals( m_soundSet, null ) )
        {
            // A clip is drawn from the set on each enable, and it is assigned only when it differs
            // from the current clip.
            AudioClip newAudioClip = m_soundSet.SelectClip();
            if ( !object.ReferenceEquals( newAudioClip, m_audioSource.clip ) )
            {
                m_audioSource.clip = newAudioClip;
            }
        }

        if (!object.ReferenceEquals(m_audioSource.clip, null))
        {
            // Volume starts at zero, so nothing is heard before the delayed Play.
            m_volume = 0.0f;
            m_volumeScalar = VolumeRandom;
            Pitch = PitchRandom;

            m_audioSource.Stop();

            // The lower bound of the delay is clamped to at least 0.01. Example: min 0 and max 0.5
            // give a delay between 0.01 and 0.5 seconds.
            float delay = UnityEngine.Random.Range( Mathf.Clamp( m_delayMin, 0.01f, m_delayMax ), m_delayMax );
            Invoke( "Play", delay );
        }
        else
        {
            // With no clip nothing will play, so the sound is marked as played to let IsDone
            // finish.
            m_hasPlayed = true;
        }
    }

    protected override void OnDisable()
    {
        CancelInvoke();
        StopAllCoroutines();

        m_fadeInCoroutine = null;

        // Clearing the flag means IsDone stays false until the next activation plays or stops.
        m_hasPlayed = false;

        base.OnDisable();
    }

    public override void PreSimulate( float a_time, float a_dt, bool a_playing, bool a_jump)
    {
        base.PreSimulate(a_time, a_dt, a_playing, a_jump);

        if ( m_audioSource != null && m_audioSource.enabled && m_audioSource.clip != null )
        {
            // The target clip position is one step ahead. Example: a_time 1.0 and a_dt 0.1 give
            // 1.1.
            float newTime = a_time + a_dt;

            // When paused or jumping, the source is stopped and moved to the new position,
            // provided that position is still inside the clip.
            if ( !a_playing || a_jump )
            {
                if ( newTime < m_audioSource.clip.length )
                {
                    m_audioSource.Stop( );
                    m_audioSource.time = newTime;
                }
            }

            // While playing inside the clip, a silent source is restarted from the new position;
            // past the end, or when not playing, a running source is stopped at that position.
            if ( a_playing && newTime < m_audioSource.clip.length )
            {
                if ( !m_audioSource.isPlaying )
                {
                    m_audioSource.time = newTime;
                    m_audioSource.Play( );
                }
            }
            else if ( m_audioSource.isPlaying )
            {
                m_audioSource.Stop( );
                m_audioSource.time = newTime;
            }
        }
    }

    private void Play()
    {
        m_hasPlayed = true;

        // The flag is set even when the source is disabled, so IsDone can still finish.
        if ( m_audioSource.enabled )
        {
            m_audioSource.Play();
        }

        if ( m_fadeInDuration > 0.0f)
        {
            m_fadeInCoroutine = StartCoroutine( FadeIn() );
        }
        else
        {
            Volume = 1.0f;
        }
    }

    private void Stop()
    {
        Volume = 0.0f;
        m_audioSource.Stop();
    }

    private IEnumerator FadeIn()
    {
        float time = Time.time;
        while ( Time.time - time < m_fadeInDuration )
        {
            // Linear ramp over real time. Example: a duration of 2 and 0.5 seconds elapsed give a
            // volume of 0.25.
            float t = ( Time.time - time ) / m_fadeInDuration;
            Volume = t;
            yield return null;
        }

        Volume = 1.0f;

        m_fadeInCoroutine = null;
    }

    private IEnumerator FadeOut()
    {
        // The start time is moved back in proportion to the volume already lost, so the fade
        // continues from the current level. Example: volume 0.5 and duration 2 move the start back
        // 1 second, so the volume starts at 0.5 and reaches 0 after one more second.
        float time = Time.time - ( m_fadeOutDuration * ( 1.0f - m_volume ) );
        while ( Time.time - time < m_fadeOutDuration )
        {
            float t = ( Time.time - time ) / m_fadeOutDuration;
            Volume = 1.0f - t;
            yield return null;
        }

        // The stop at the end sets the volume exactly to zero and halts the source.
        Stop();
    }

    public override EffectChannel Channel()
    {
        return EffectChannel.Audio;
    }
}
