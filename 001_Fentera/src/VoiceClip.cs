using System.Collections;
using UnityEngine;

/// <summary>
/// One line of the dealer's voice: a set of takes played in turn, each with its subtitle, gated by
/// the Condition components beside it. How often it has been heard is kept in the profile.
/// </summary>
public class VoiceClip : MonoBehaviour, IVoiceClip
{
    public enum Priority
    {
        Low,
        Normal,
        High,
        Critical
    }

    [System.Serializable]
    public class Clip
    {
        public AudioClip Audio;
        public StringLink Subtitle = new StringLink();
    }

    private const string k_profileKeyPrefix = "voice_";

    [SerializeField]
    private string m_id;

    [SerializeField]
    private float m_delay;

    [SerializeField]
    private Priority m_priority = Priority.Normal;

    [SerializeField]
    private Clip[] m_clips = new Clip[0];

    [SerializeField]
    private bool m_oncePerDungeon;

    private AudioSource m_audio;
    private StringLibrary m_stringLibrary;
    private int m_playCount;
    private int m_clipIndex = -1;
    private bool m_isPlaying;
    private float m_endTime;

    public AudioSource Audio
    {
        get
        {
            if (m_audio == null)
            {
                m_audio = GetComponent<AudioSource>();
                if (m_audio == null)
                {
                    m_audio = gameObject.AddComponent<AudioSource>();
                }
            }
            return m_audio;
        }
    }

    public bool IsPlaying
    {
        get { return m_isPlaying; }
    }

    /// <summary>
    /// The id the play count is saved under; the object's name when none is set.
    /// </summary>
    public string Id
    {
        get { return string.IsNullOrEmpty(m_id) ? name : m_id; }
    }

    /// <summary>
    /// Seconds to wait before the take starts.
    /// </summary>
    public float Delay
    {
        get { return m_delay; }
    }

    /// <summary>
    /// Seconds until the playing take ends; zero when nothing plays.
    /// </summary>
    public float TimeLeft
    {
        get { return m_isPlaying ? Mathf.Max(0.0f, m_endTime - Time.time) : 0.0f; }
    }

    public Clip[] Clips
    {
        get { return m_clips; }
        set { m_clips = value; }
    }

    public Priority ClipPriority
    {
        get { return m_priority; }
    }

    public bool OncePerDungeon
    {
        get { return m_oncePerDungeon; }
    }


    private StringLibrary StringLibrary
    {
        get
        {
            if (m_stringLibrary == null)
            {
                m_stringLibrary = GetComponentInParent<StringLibrary>();
            }
            return m_stringLibrary;
        }
    }

    /// <summary>
    /// True when every Condition on this object passes; a clip with no conditions always may play.
    /// </summary>
    public bool CheckConditions()
    {
        Condition[] conditions = GetComponents<Condition>();
        for (int i = 0; i < conditions.Length; i++)
        {
            if (!conditions[i].Check())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Picks the take to play next: the takes are played in turn, so the one after the last heard.
    /// </summary>
    public void Evaluate()
    {
        if (m_clips == null || m_clips.Length == 0)
        {
            m_clipIndex = -1;
            return;
        }
        m_clipIndex = m_playCount % m_clips.Length;
    }

    public IEnumerator Play()
    {
        if (m_clipIndex < 0)
        {
            Evaluate();
        }
        if (m_clipIndex < 0)
        {
            yield break;
        }

        Clip clip = m_clips[m_clipIndex];
        m_clipIndex = -1;
        m_isPlaying = true;
        m_endTime = Time.time + m_delay + (clip.Audio != null ? clip.Audio.length : 0.0f);

        if (m_delay > 0.0f)
        {
            yield return new WaitForSeconds(m_delay);
        }
        if (!m_isPlaying)
        {
            yield break;
        }

        AudioSource audio = Audio;
        audio.clip = clip.Audio;
        audio.Play();

        Subtitle subtitle = UI2D.Instance != null ? UI2D.Instance.Subtitle : null;
        if (subtitle != null && clip.Subtitle != null && clip.Subtitle.HasKey && UIManager.Instance.ShowSubs)
        {
            subtitle.Show(clip.Subtitle, StringLibrary, audio);
        }

        SaveToProfile(m_playCount + 1);

        while (m_isPlaying && audio.isPlaying)
        {
            yield return null;
        }

        if (subtitle != null)
        {
            subtitle.Hide();
        }
        m_isPlaying = false;
    }

    public void Stop()
    {
        if (m_audio != null)
        {
            m_audio.Stop();
        }
        m_isPlaying = false;
    }

    /// <summary>
    /// Reads how often this line has been heard, so the takes carry on where they left off.
    /// </summary>
    public void LoadFromProfile()
    {
        if (ProfileManager.Instance == null || ProfileManager.Instance.Profile == null)
        {
            m_playCount = 0;
            return;
        }
        m_playCount = ProfileManager.Instance.Profile.KeyData.GetInt(k_profileKeyPrefix + Id);
    }

    private void SaveToProfile(int a_playCount)
    {
        m_playCount = a_playCount;
        if (ProfileManager.Instance != null && ProfileManager.Instance.Profile != null)
        {
            ProfileManager.Instance.Profile.KeyData.SetInt(k_profileKeyPrefix + Id, a_playCount);
        }
    }
}
