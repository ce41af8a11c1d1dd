/*
 * Spawns a single necromancer on Start and completes when it is destroyed; its minions come only
 * from SpawnMinions. Count is fixed at one.
 */
using System.Collections.Generic;
using UnityEngine;

public class AISpawnerNecromancer : AISpawner 
{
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
      // The necromancer template is skipped when null.
      if(m_necromancer != null)
      {
        yield return m_necromancer;
      }

      for(int i = 0, n = m_minions.Length; i < n; ++i)
      {
        yield return m_minions[i];
      }
    }
  }

  private void Start()
  {
    var ai = Spawn(m_necromancer);
    Destroyable destroyable = ai.GetComponent<Destroyable>();
    destroyable.OnDestroyed += OnNecromancerAIDestroyed;
    destroyable.OnReanimated += OnNecromancerAIReanimated;
    m_ai.Add(ai);
  }

  public override void Preload()
  {
    base.Preload();
    // PreloadMultiple accepts the single necromancer template directly.
    PreloadMultiple(m_necromancer);
    Preload(m_minions);
  }
  
  private void OnNecromancerAIDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
  {
    a_destroyable.OnDestroyed -= OnNecromancerAIDestroyed;
    m_ai.Remove(a_destroyable.GetComponent<AI>());
    if(m_ai.Count == 0)
    {
      Complete(a_destroyable.gameObject, a_container);
    }
  }

  private void OnNecromancerAIReanimated(Destroyable a_destroyable)
  {
    a_destroyable.OnDestroyed += OnNecromancerAIDestroyed;
    a_destroyable.OnReanimated -= OnNecromancerAIReanimated;
    AI ai = a_destroyable.GetComponent<AI>();
    m_ai.Add(ai);
    // A reanimated necromancer rejoins m_ai and clears IsComplete, so its next death completes the
    // spawner again.
    IsComplete = false;
  }

  public List<AI> SpawnMinions()
  {
    // Spawns one unit per minion template on each call. The units are returned to the caller and
    // not tracked here, so their deaths do not affect completion.
    var minions = new List<AI>();
    for(int i = 0; i < m_minions.Length; i++)
    {
      minions.Add(Spawn(m_minions[i]));
    }
    return minions;
  }

  private List<AI> m_ai = new List<AI>();

  [SerializeField] private Template m_necromancer;
  [SerializeField] private Template[] m_minions;

}
