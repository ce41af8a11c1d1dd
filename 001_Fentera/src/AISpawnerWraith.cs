using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns the Wraith and, when the Wraith calls for them, its life drain minions and ghosts. Only
/// the Wraith counts: its death completes the spawner and takes its minions with it.
/// </summary>
public class AISpawnerWraith : AISpawner
{
  /// <summary>
  /// Only the Wraith counts; the minions come and go.
  /// </summary>
  public override int Count
  {
    get { return 1; }
  }

  public override IEnumerable<AI> AI
  {
    get { return m_ai; }
  }

  public override IEnumerable<Template> AllTemplates
  {
    get
    {
      if(m_wraith != null)
      {
        yield return m_wraith;
      }

      if(m_lifeDrainMinion != null)
      {
        yield return m_lifeDrainMinion;
      }

      if(m_ghostMinion != null)
      {
        yield return m_ghostMinion;
      }
    }
  }

  private void Start()
  {
    AI ai = Spawn(m_wraith);
    Destroyable destroyable = ai.GetComponent<Destroyable>();
    destroyable.OnDestroyed += OnWraithAIDestroyed;
    destroyable.OnReanimated += OnWraithAIReanimated;
    m_ai.Add(ai);
  }

  public override void Preload()
  {
    base.Preload();
    foreach(Template template in AllTemplates)
    {
      PreloadMultiple(template);
    }
  }

  /// <summary>
  /// A minion that drains the player's life for the Wraith while it hides.
  /// </summary>
  public AI SpawnLifeDrainMinion(Vector3 a_position, Quaternion a_rotation)
  {
    return SpawnMinion(m_lifeDrainMinion, a_position, a_rotation);
  }

  public AI SpawnGhostMinion(Vector3 a_position, Quaternion a_rotation)
  {
    return SpawnMinion(m_ghostMinion, a_position, a_rotation);
  }

  private AI SpawnMinion(Template a_template, Vector3 a_position, Quaternion a_rotation)
  {
    AI minion = Spawn(a_template, false, a_position, a_rotation);
    Destroyable destroyable = minion.GetComponent<Destroyable>();
    if(destroyable != null)
    {
      destroyable.OnDestroyed += OnMinionAIDestroyed;
    }
    m_minions.Add(minion);
    return minion;
  }

  private void OnMinionAIDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
  {
    a_destroyable.OnDestroyed -= OnMinionAIDestroyed;
    m_minions.Remove(a_destroyable.GetComponent<AI>());
  }

  /// <summary>
  /// The Wraith's minions die with it.
  /// </summary>
  private void OnWraithAIDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
  {
    m_ai.Remove(a_destroyable.GetComponent<AI>());

    AI[] minions = m_minions.ToArray();
    for(int i = 0; i < minions.Length; i++)
    {
      Destroyable minion = minions[i] != null ? minions[i].GetComponent<Destroyable>() : null;
      if(minion != null && !minion.IsDead)
      {
        minion.ForceKill(a_container);
      }
    }
    m_minions.Clear();

    if(m_ai.Count == 0)
    {
      Complete(a_destroyable.gameObject, a_container);
    }
  }

  private void OnWraithAIReanimated(Destroyable a_destroyable)
  {
    AI ai = a_destroyable.GetComponent<AI>();
    if(!m_ai.Contains(ai))
    {
      m_ai.Add(ai);
    }
    // A revived Wraith reopens the encounter.
    IsComplete = false;
  }

  private List<AI> m_ai = new List<AI>();
  private List<AI> m_minions = new List<AI>();

  [SerializeField] private Template m_wraith;
  [SerializeField] private Template m_lifeDrainMinion;
  [SerializeField] private Template m_ghostMinion;
}
