/*
 * Applies an AudioMixer snapshot as a timed effect. On enable, after an optional random delay, it
 * builds a SoundMixerSnapshotEffect and adds it to SoundManager. Assigning emit, or disabling the
 * component, removes the effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Assertions;

public class SoundMixerSnapshotEffectController : EffectController
{
    [SerializeField]
    private AudioMixer m_mixer;
    [SerializeField]
    private string m_snapshot;
    [SerializeField]
    private float m_duration;

    [SerializeField]
    private float m_delayMin;
    [SerializeField]
    private float m_delayMax;
    [SerializeField]
    private float m_fadeInDuration;
    [SerializeField]
    private float m_fadeOutDuration;

    private SoundMixerSnapshotEffect m_effect;

    public bool emit
    {
        set
        {
            Stop( );
        }
    }

    public override bool IsDone
    {
        get
        {
            // IsDone stays false until Play has created an effect, and stays false again once
            // OnDisable clears it.
            return
                m_effect != null &&
                !m_effect.IsPlaying &&
                base.IsDone;
        }
    }

    protected override void OnEnable( )
    {
        base.OnEnable( );

        // The delay is used only when at least one bound is positive; otherwise the effect plays
        // in the same call.
        if ( m_delayMin > 0.0f || m_delayMax > 0.0f )
        {
            float delay = UnityEngine.Random.Range( m_delayMin, m_delayMax );
            Invoke( "Play", delay );
        }
        else
        {
            Play( );
        }
    }

    protected override void OnDisable( )
    {
        CancelInvoke( );

        if ( m_effect != null )
        {
            // The effect is removed from the manager and the reference is cleared, so a disabled
            // controller holds no effect.
            Stop( );
            m_effect = null;
        }

        base.OnDisable( );
    }

    private void Play( )
    {
        AudioMixerSnapshot audioMixerSnapshot = m_mixer.FindSnapshot( m_snapshot );

        // The effect object is created even when no snapshot matches the name, but it is added to
        // the manager only when both the snapshot and the manager are present.
        m_effect = new SoundMixerSnapshotEffect( audioMixerSnapshot, m_duration, m_fadeInDuration, m_fadeOutDuration );

        if ( audioMixerSnapshot != null && SoundManager.Instance )
        {
            SoundManager.Instance.Add( m_effect );
        }
    }

    private void Stop( )
    {
        if ( SoundManager.Instance )
        {
            SoundManager.Instance.Remove( m_effect );
        }
    }

    public override EffectChannel Channel( )
    {
        return EffectChannel.Audio;
    }
}
