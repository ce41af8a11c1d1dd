/*
 * Groups several AudioSources into one music channel that plays either a single chosen clip or
 * layered clips on parallel sources. Each source's volume is its layer weight in m_instanceVolumes
 * times the group volume, and CrossFade moves weight between layers over time. State snapshots
 * clips and positions so MusicManager can restore a covered entry later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

public class SoundGroup : MonoBehaviour
{
	public class SoundGroupState
	{
		public AudioClip[] clips;

		/// <summary>
		/// Playback positions in seconds, read from AudioSource.time.
		/// </summary>
		public float[] timeSamples;
	}

	[SerializeField]
	private AudioSource[] m_instances;

	private float[] m_instanceVolumes;

	private float m_volume;

	public SoundGroupState State
	{
		get
		{
			SoundGroupState soundGroupState = new SoundGroupState
			{
				clips = new AudioClip[m_instances.Length],
				timeSamples = new float[m_instances.Length]
			};
			for (int i = 0; i < m_instances.Length; i++)
			{
				AudioSource audioSource = m_instances[i];
				soundGroupState.clips[i] = audioSource.clip;
				soundGroupState.timeSamples[i] = audioSource.time;
			}
			return soundGroupState;
		}
		set
		{
			for (int i = 0; i < m_instances.Length; i++)
			{
				AudioSource audioSource = m_instances[i];
				audioSource.clip = value.clips[i];
				audioSource.time = value.timeSamples[i];
			}
		}
	}

	public SoundSet SoundSet
	{
		set
		{
			// Resets the weights so only layer 0 is heard; they take effect on the next Volume
			// set. Awake must have allocated them first.
			m_instanceVolumes[0] = 1f;
			for (int j = 1; j < m_instanceVolumes.Length; j++)
			{
				m_instanceVolumes[j] = 0f;
			}
			if (value != null)
			{
				// Layered sets put clip k on source k from the start and disable the rest, so
				// Clips must not outnumber the sources.
				if (value.IsCombatMusic)
				{
					for (int k = 0; k < value.Clips.Length; k++)
					{
						m_instances[k].gameObject.SetActive(value: true);
						m_instances[k].time = 0f;
						m_instances[k].clip = value.Clips[k];
					}
					for (int i = value.Clips.Length; i < m_instances.Length; i++)
					{
						m_instances[i].gameObject.SetActive(value: false);
					}
					return;
				}
				m_instances[0].clip = value.SelectClip();
				m_instances[0].time = 0f;
				m_instances[0].gameObject.SetActive(value: true);
				for (int l = 1; l < m_instances.Length; l++)
				{
					m_instances[l].gameObject.SetActive(value: false);
				}
			}
			else
			{
				for (int m = 0; m < m_instances.Length; m++)
				{
					m_instances[m].gameObject.SetActive(value: false);
				}
			}
		}
	}

	public AudioMixerGroup Group
	{
		set
		{
			AudioSource[] instances = m_instances;
			foreach (AudioSource audioSource in instances)
			{
				audioSource.outputAudioMixerGroup = value;
			}
		}
	}

	/// <summary>
	/// Clip queries read source 0 only; ClipLength and ClipRemaining need a clip there, which
	/// HasClip checks.
	/// </summary>
	public float ClipLength => m_instances[0].clip.length;

	public float ClipRemaining => m_instances[0].clip.length - m_instances[0].time;

	public string ClipName
	{
		get
		{
			if (!(m_instances[0].clip != null))
			{
				return "no clip";
			}
			return m_instances[0].clip.name;
		}
	}

	public bool HasClip => m_instances[0].clip != null;

	public float Volume
	{
		set
		{
			m_volume = value;
			for (int i = 0; i < m_instances.Length; i++)
			{
				m_instances[i].volume = m_instanceVolumes[i] * m_volume;
			}
		}
	}

	public bool Loop
	{
		set
		{
			for (int i = 0; i < m_instances.Length; i++)
			{
				m_instances[i].loop = value;
			}
		}
	}

	private void Awake()
	{
		m_instanceVolumes = new float[m_instances.Length];
	}

	public void Play()
	{
		for (int i = 0; i < m_instances.Length; i++)
		{
			// Disabled layers are skipped, so only the sources the last SoundSet enabled will
			// play.
			if (m_instances[i].gameObject.activeInHierarchy)
			{
				m_instances[i].Play();
			}
		}
	}

	public void Stop()
	{
		for (int i = 0; i < m_instances.Length; i++)
		{
			if (m_instances[i].gameObject.activeInHierarchy)
			{
				m_instances[i].Stop();
			}
		}
	}

	public void Clear()
	{
		for (int i = 0; i < m_instances.Length; i++)
		{
			// Leaves HasClip false until a new SoundSet or State is assigned.
			m_instances[i].clip = null;
		}
	}

	public void SetVolume(int a_index, float a_volume)
	{
		m_instanceVolumes[a_index] = a_volume;
		m_instances[a_index].volume = m_volume * a_volume;
	}

	public void CrossFade(int a_fromIndex, int a_toIndex, float a_time)
	{
		// Stops any earlier layer fade before starting the new one.
		StopAllCoroutines();
		StartCoroutine(DoCrossFade(a_fromIndex, a_toIndex, a_time));
	}

	private IEnumerator DoCrossFade(int a_fromIndex, int a_toIndex, float a_time)
	{
		for (int i = 0; i < m_instances.Length; i++)
		{
			SetVolume(i, 0f);
		}
		SetVolume(a_fromIndex, 1f);
		float timeRemaining = a_time;
		while (timeRemaining > 0f)
		{
			yield return null;
			// Uses scaled time, unlike MusicManager: at timeScale 0 the 1/30 s fallback still
			// advances the fade each frame. With a_time 2 and 0.5 s gone, the from layer is at
			// 0.75 and the to layer at 0.25.
			float deltaTime = ((Time.deltaTime > 0f) ? Time.deltaTime : 0.033333335f);
			timeRemaining = Mathf.Max(0f, timeRemaining - deltaTime);
			float t = timeRemaining / a_time;
			SetVolume(a_fromIndex, t);
			SetVolume(a_toIndex, 1f - t);
		}
		SetVolume(a_fromIndex, 0f);
		SetVolume(a_toIndex, 1f);
	}
}
