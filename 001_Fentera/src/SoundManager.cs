/*
 * Owns the AudioMixer and the SoundChannels as a global singleton. Snapshot effects form a stack
 * in which the last one added sets the mixer snapshot, and the default snapshot applies when none
 * remain; Update removes each effect whose own Update returns false. Pause switches to the paused
 * snapshot and zeroes SFX and Voice pitch. StoreAudioState records playing sources so an audio
 * configuration reset can restart them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour, IGlobalSingleton
{
	[SerializeField]
	private AudioMixer m_mixer;

	[SerializeField]
	private SoundChannel[] m_channels;

	[SerializeField]
	private string m_defaultMixerSnapshot = "Default";

	[SerializeField]
	private string m_pausedMixerSnapshot = "Paused";

	private static SoundManager m_instance;

	/// <summary>
	/// Holds the listener volume while disabled, when the listener is muted, and restores it on
	/// enable. Awake seeds it so the first OnEnable keeps the current value.
	/// </summary>
	private float m_listenerVolume;

	private Dictionary<AudioSource, float> m_audioState;

	private List<SoundMixerSnapshotEffect> m_mixerSnapshotEffects = new List<SoundMixerSnapshotEffect>();

	public static SoundManager Instance => m_instance;

	public AudioMixer Mixer => m_mixer;

	private AudioMixerSnapshot DefaultMixerSnapshot => m_mixer.FindSnapshot(m_defaultMixerSnapshot);

	private AudioMixerSnapshot PausedMixerSnapshot => m_mixer.FindSnapshot(m_pausedMixerSnapshot);

	private void Awake()
	{
		// Set before Init because SoundChannel reaches the mixer through Instance.
		m_instance = this;
		m_listenerVolume = AudioListener.volume;
		SoundChannel[] channels = m_channels;
		foreach (SoundChannel soundChannel in channels)
		{
			if (soundChannel != null)
			{
				soundChannel.Init();
			}
		}
		Pause(a_pause: false);
	}

	private void OnDestroy()
	{
		m_instance = null;
	}

	private void Start()
	{
		Object.DontDestroyOnLoad(this);
		AudioSettings.OnAudioConfigurationChanged += OnAudioConfigurationChanged;
	}

	private void OnEnable()
	{
		AudioListener.volume = m_listenerVolume;
	}

	private void OnDisable()
	{
		m_listenerVolume = AudioListener.volume;
		AudioListener.volume = 0f;
	}

	private void Update()
	{
		// Loops backward so removing the current effect does not skip the next one.
		for (int i = m_mixerSnapshotEffects.Count - 1; i >= 0; i--)
		{
			SoundMixerSnapshotEffect soundMixerSnapshotEffect = m_mixerSnapshotEffects[i];
			if (!soundMixerSnapshotEffect.Update())
			{
				Remove(soundMixerSnapshotEffect);
			}
		}
	}

	public SoundChannel GetChannelByType(SoundChannel.Type a_channelType)
	{
		for (int i = 0; i < m_channels.Length; i++)
		{
			SoundChannel soundChannel = m_channels[i];
			if (soundChannel != null && soundChannel.ChannelType == a_channelType)
			{
				return soundChannel;
			}
		}
		// DoPause uses the SFX and Voice results without a null check, so both channel types must
		// be configured.
		return null;
	}

	public bool Contains(SoundMixerSnapshotEffect a_mixerSnapshotEffect)
	{
		return m_mixerSnapshotEffects.Contains(a_mixerSnapshotEffect);
	}

	public void Add(SoundMixerSnapshotEffect a_mixerSnapshotEffect)
	{
		m_mixerSnapshotEffects.Add(a_mixerSnapshotEffect);
		TransitionMixerSnapshot(a_mixerSnapshotEffect.Snapshot, a_mixerSnapshotEffect.FadeInDuration);
	}

	public void Remove(SoundMixerSnapshotEffect a_mixerSnapshot)
	{
		// Only removing the top effect changes what is heard; the mixer then moves to the new top
		// or to the default snapshot.
		bool wasActive = a_mixerSnapshot != null && m_mixerSnapshotEffects.LastOrDefault() == a_mixerSnapshot;
		m_mixerSnapshotEffects.Remove(a_mixerSnapshot);
		if (wasActive)
		{
			TransitionMixerSnapshot(a_mixerSnapshot.FadeOutDuration);
		}
	}

	public void Pause(bool a_pause)
	{
		// Stops a pending earlier DoPause so its final pitch step cannot override this request.
		StopAllCoroutines();
		StartCoroutine(DoPause(a_pause));
	}

	private IEnumerator DoPause(bool a_pause)
	{
		SoundChannel sfx = GetChannelByType(SoundChannel.Type.SFX);
		SoundChannel voice = GetChannelByType(SoundChannel.Type.Voice);
		// Unpausing restores channel pitch before the snapshot changes; pausing changes the
		// snapshot first and zeroes pitch afterwards.
		if (!a_pause)
		{
			sfx.Paused = false;
			voice.Paused = false;
		}
		if (a_pause)
		{
			TransitionMixerSnapshot(PausedMixerSnapshot, 0f);
		}
		else
		{
			TransitionMixerSnapshot(0f);
		}
		float time = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - time < 0f)
		{
			yield return null;
		}
		if (a_pause)
		{
			sfx.Paused = true;
			voice.Paused = true;
		}
	}

	private void TransitionMixerSnapshot(float a_transitionDuration)
	{
		SoundMixerSnapshotEffect effect = m_mixerSnapshotEffects.LastOrDefault();
		AudioMixerSnapshot mixerSnapshot = ((effect != null) ? effect.Snapshot : DefaultMixerSnapshot);
		TransitionMixerSnapshot(mixerSnapshot, a_transitionDuration);
	}

	private void TransitionMixerSnapshot(AudioMixerSnapshot a_snapshot, float a_transitionDuration)
	{
		a_snapshot.TransitionTo(a_transitionDuration);
	}

	public void StoreAudioState()
	{
		m_audioState = new Dictionary<AudioSource, float>();
		AudioSource[] audioSources = Object.FindObjectsOfType<AudioSource>();
		foreach (AudioSource audioSource in audioSources)
		{
			if (audioSource.isPlaying)
			{
				m_audioState.Add(audioSource, audioSource.time);
			}
		}
	}

	private void OnAudioConfigurationChanged(bool a_devicewaschanged)
	{
		// Stored positions are replayed only on a configuration reset, not a device change, and
		// only once; destroyed sources are skipped.
		bool isReset = !a_devicewaschanged;
		if (!isReset || m_audioState == null)
		{
			return;
		}
		foreach (KeyValuePair<AudioSource, float> item in m_audioState)
		{
			AudioSource key = item.Key;
			if ((bool)key)
			{
				key.time = item.Value;
				key.Play();
			}
		}
		m_audioState = null;
	}

	public bool HasInstance => Instance != null;
}
