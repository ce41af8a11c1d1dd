/*
 * Groups the sound sets for one encounter: a lead-in set, a pool of main sets and a success set.
 * Init must run before playback, and it initialises each set that is assigned.
 */
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(fileName = "MusicConfig", menuName = "Music Config", order = 900)]
public class EncounterMusicConfig : ScriptableObject
{
  [SerializeField]
  private SoundSet m_pre;
  [SerializeField]
  private SoundSet[] m_soundSets;
  [SerializeField, FormerlySerializedAs("m_post")]
  private SoundSet m_postSuccess;

  public SoundSet Pre
  {
    get
    {
      return m_pre;
    }
  }

  public SoundSet PostSuccess
  {
    get
    {
      return m_postSuccess;
    }
  }

  public SoundSet[] SoundSets
  {
    get
    {
      return m_soundSets;
    }
  }

  /// <summary>
  /// Unassigned entries are skipped, but m_soundSets itself must not be null or the foreach throws.
  /// </summary>
  public void Init()
  {
    if (m_pre)
    {
      m_pre.Init();
    }
    foreach (SoundSet set in m_soundSets)
    {
      if (set)
      {
        set.Init();
      }
    }
    if (m_postSuccess)
    {
      m_postSuccess.Init();
    }
  }
}
