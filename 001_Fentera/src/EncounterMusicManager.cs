/*
 * Drives encounter music through three phases. LoadMusic fetches an EncounterMusicConfig through
 * the asset bundle manager and, by default, plays its Pre set. StartCombatMusic picks a random
 * main set; for combat sets it starts a loop that maps the player's combo to a tier and crossfades
 * the current channel between tiers. PostCombat plays the success set on a win and stops the tier
 * coroutines. The loaded config and the last tier are state shared by these coroutines, so the
 * other calls do nothing until a load has finished.
 */
using UnityEngine;
using System.Collections;

public class EncounterMusicManager : MonoBehaviour, IGlobalSingleton
{
  [SerializeField]
  [AssetBundleLink(typeof(EncounterMusicConfig), "shared_music")]
  private string m_combatDefault;
  [SerializeField]
  [AssetBundleLink(typeof(EncounterMusicConfig), "shared_music")]
  private string m_trapDefault;
  /// <summary>
  /// Tier drops wait m_tierDecreaseDelay seconds and then fade over m_tierDecreaseFade. Rises use
  /// the increase pair, which default to zero, so by default a rise crossfades at once with a zero
  /// fade argument.
  /// </summary>
  [SerializeField]
  private float m_tierDecreaseFade = 2.0f;
  [SerializeField]
  private float m_tierDecreaseDelay = 5.0f;
  [SerializeField]
  private float m_tierIncreaseFade;
  [SerializeField]
  private float m_tierIncreaseDelay;

  static EncounterMusicManager m_instance;

  int m_lastCombatTier;
  SoundSet m_selectedSoundSet;
  string m_loadedMusicRef;
  EncounterMusicConfig m_loadedMusic;
  Coroutine m_loadRoutine;
  Coroutine m_musicEscalation;
  Coroutine m_switchTier;

  public bool HasInstance { get { return m_instance != null; } }
  public static EncounterMusicManager Instance { get { return m_instance; } }
  public string TrapDefault { get { return m_trapDefault; } }
  public string CombatDefault { get { return m_combatDefault; } }

  void Awake()
  {
    m_instance = this;
  }

  void OnDestroy()
  {
    m_instance = null;
  }

  /// <summary>
  /// Combo 0–9 gives tier 0, 10–19 gives tier 1, and 20 or more gives tier 2; for example, combo 15
  /// gives tier 1.
  /// </summary>
  static int GetFakeCombatTier(int a_combo)
  {
    if (a_combo < 10) return 0;
    if (a_combo < 20) return 1;
    return 2;
  }

  public void LoadMusic(string a_musicRef, bool a_startTension = true)
  {
    // A repeat request for the recorded ref skips loading. The ref is recorded before the load
    // finishes, so a repeat made during loading also skips it.
    if (string.Equals(m_loadedMusicRef, a_musicRef))
    {
      if (a_startTension)
      {
        StartTension();
      }
      return;
    }

    m_loadedMusicRef = a_musicRef;

    // Only one load runs at a time; a request for a newer ref cancels the older load.
    if (m_loadRoutine != null)
    {
      StopCoroutine(m_loadRoutine);
      m_loadRoutine = null;
    }

    m_loadRoutine = StartCoroutine(MusicLoadRoutine(a_musicRef, a_startTension));
  }

  private IEnumerator MusicLoadRoutine(string a_musicRef, bool a_startTension)
  {
    var loadOperation = AssetBundleManager.Instance.LoadAssetAsync<EncounterMusicConfig>(a_musicRef);
    if (loadOperation == null)
    {
      yield break;
    }
    while (loadOperation.MoveNext())
    {
      yield return loadOperation.Current;
    }
    var musicConfig = loadOperation.GetAsset<EncounterMusicConfig>();
    // On a null asset the previously loaded config is kept, and StartTension still uses it.
    if (musicConfig != null)
    {
      musicConfig.Init();
      m_loadedMusic = musicConfig;
    }
    if (a_startTension)
    {
      StartTension();
    }
  }

  public void StartTension()
  {
    MusicManager manager = MusicManager.Instance;
    if (manager && m_loadedMusic)
    {
      manager.Replace(m_loadedMusic.Pre);
    }
  }

  public void StartCombatMusic()
  {
    MusicManager manager = MusicManager.Instance;
    if (manager && m_loadedMusic)
    {
      var sets = m_loadedMusic.SoundSets;
      m_selectedSoundSet = sets[Random.Range(0, sets.Length)];
      MusicManager.Instance.Replace(m_selectedSoundSet);
      if (m_selectedSoundSet.IsCombatMusic)
      {
        m_lastCombatTier = 0;
        m_musicEscalation = StartCoroutine(UpdateMusicTier());
      }
    }
  }

  private IEnumerator UpdateMusicTier()
  {
    while (true)
    {
      MusicManager manager = MusicManager.Instance;
      // Idles while another set is playing or no player exists; the loop ends only when PostCombat
      // stops it.
      if (!manager || manager.CurrentMusic != m_selectedSoundSet)
      {
        yield return null;
        continue;
      }

      PlayerController player = PlayerController.Instance;
      if (!player)
      {
        yield return null;
        continue;
      }

      int combatTier = GetFakeCombatTier(player.Combat.ComboCounter);
      if (combatTier == m_lastCombatTier)
      {
        yield return null;
        continue;
      }

      // A newer tier change cancels a switch that is still waiting out its delay, before that
      // switch's crossfade runs.
      if (m_switchTier != null)
      {
        StopCoroutine(m_switchTier);
      }
      m_switchTier = StartCoroutine(SwitchTier(combatTier));
      yield return null;
    }
  }

  private IEnumerator SwitchTier(int a_combatTier)
  {
    float musicDelay = m_tierIncreaseDelay;
    float musicFade = m_tierIncreaseFade;
    if (a_combatTier < m_lastCombatTier)
    {
      musicDelay = m_tierDecreaseDelay;
      musicFade = m_tierDecreaseFade;
    }

    int fromTier = m_lastCombatTier;
    int toTier = a_combatTier;
    // Recorded before the delay, so the polling loop stops seeing a change on the next frame.
    m_lastCombatTier = a_combatTier;
    if (musicDelay > 0)
    {
      yield return new WaitForSeconds(musicDelay);
    }
    MusicManager.Instance.CurrentChannel.CrossFade(fromTier, toTier, musicFade);
  }

  public void PostCombat(bool a_success)
  {
    MusicManager manager = MusicManager.Instance;
    if (manager && m_loadedMusic)
    {
      // A failed encounter leaves the current music playing.
      if (a_success)
      {
        manager.Replace(m_loadedMusic.PostSuccess);
      }
    }
    if (m_musicEscalation != null)
    {
      StopCoroutine(m_musicEscalation);
      m_musicEscalation = null;
    }
    if (m_switchTier != null)
    {
      StopCoroutine(m_switchTier);
      m_switchTier = null;
    }
  }
}
