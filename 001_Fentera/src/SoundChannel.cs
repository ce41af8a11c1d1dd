/*
 * Drives one mixer channel through exposed AudioMixer parameters named after its type, converting
 * linear volume to decibels and a 0–1 pitch to the mixer's 0–2 range. Init loads the saved volume
 * from settings, and Paused holds mixer pitch at 0 while keeping the last value.
 */
using System;
using Fentera.Settings;
using UnityEngine;
using UnityEngine.Audio;

[Serializable]
public class SoundChannel
{
	public enum Type
	{
		SFX,
		Voice,
		Music,
		UI
	}

	private const float PitchRangeMin = 0f;

	private const float PitchRangeMax = 2f;

	[SerializeField]
	private Type m_type;

	[SerializeField]
	private string[] m_attenuateVariables;

	private bool m_paused;

	private float m_pitch = 1f;

	public Type ChannelType => m_type;

	public float Volume
	{
		get
		{
			SoundManager.Instance.Mixer.GetFloat(VolumeVariableName, out var volume);
			return Mathf.Pow(10f, volume / 10f);
		}
		set
		{
			// Uses 10·log10, clamped so that 0 becomes -80 dB; 0.5 maps to about -3 dB, and the
			// getter inverts this with 10^(dB/10). Every attenuate variable gets the same dB.
			float volumeDb = Mathf.Log10(Mathf.Max(value, 1E-08f)) * 10f;
			AudioMixer mixer = SoundManager.Instance.Mixer;
			mixer.SetFloat(VolumeVariableName, volumeDb);
			for (int i = 0; i < m_attenuateVariables.Length; i++)
			{
				string a_variableName = m_attenuateVariables[i];
				mixer.SetFloat(a_variableName, volumeDb);
			}
		}
	}

	public float Pitch
	{
		get
		{
			return Mathf.InverseLerp(0f, 2f, m_pitch);
		}
		set
		{
			// A public value of 0.5 gives mixer pitch 1. While paused the value is only stored,
			// and it is applied on unpause.
			m_pitch = Mathf.Lerp(0f, 2f, value);
			if (!m_paused)
			{
				SoundManager.Instance.Mixer.SetFloat(PitchVariableName, m_pitch);
			}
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
			m_paused = value;
			SoundManager.Instance.Mixer.SetFloat(PitchVariableName, m_paused ? 0f : m_pitch);
		}
	}

	private string VolumeVariableName
	{
		get
		{
			switch (m_type)
			{
			case Type.Music:
				return "MusicVolume";
			case Type.Voice:
				return "VoiceVolume";
			case Type.SFX:
				return "SFXVolume";
			case Type.UI:
				return "UIVolume";
			default:
				throw new NotSupportedException();
			}
		}
	}

	private string PitchVariableName
	{
		get
		{
			switch (m_type)
			{
			case Type.Music:
				return "MusicPitch";
			case Type.Voice:
				return "VoicePitch";
			case Type.SFX:
				return "SFXPitch";
			case Type.UI:
				return "UIPitch";
			default:
				throw new NotSupportedException();
			}
		}
	}

	public void Init()
	{
		Volume = GetVolumeFromSettings();
	}

	private float GetVolumeFromSettings()
	{
		switch (m_type)
		{
		case Type.Music:
			if ((bool)SettingsManager.Instance)
			{
				// Settings are percentages, so 75 becomes 0.75. Without a SettingsManager every
				// type defaults to full volume.
				return (float)SettingsManager.Instance.AudioSettings.MusicVolume / 100f;
			}
			return 1f;
		case Type.Voice:
			if ((bool)SettingsManager.Instance)
			{
				return (float)SettingsManager.Instance.AudioSettings.VoiceVolume / 100f;
			}
			return 1f;
		case Type.SFX:
			if ((bool)SettingsManager.Instance)
			{
				return (float)SettingsManager.Instance.AudioSettings.EffectVolume / 100f;
			}
			return 1f;
		case Type.UI:
			if ((bool)SettingsManager.Instance)
			{
				return (float)SettingsManager.Instance.AudioSettings.UIVolume / 100f;
			}
			return 1f;
		default:
			throw new NotSupportedException();
		}
	}
}
