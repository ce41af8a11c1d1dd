/*
 * Spawns every template once after a delay, spaced by an optional interval, and completes when all
 * live units are gone. Reanimation returns a unit to the live list and clears IsComplete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AISpawnerSimple : AISpawner 
{
  public override IEnumerable<AI> AI
  {
    get { return m_ai; }
  }
  
  private IEnumerator Start()
  {
    yield return new WaitForSeconds(m_delay);

    for(int i = 0; i < m_templates.Length; i++)
    {
      Template template = m_templates[i];
      AI ai = Spawn(template);
      Destroyable destroyable = ai.GetComponent<Destroyable>();
      destroyable.OnDestroyed += OnAIDestroyed;
      m_ai.Add(ai);
      // A zero or negative interval spawns the remaining templates in the same frame.
      if(m_interval > 0f)
      {
        yield return new WaitForSeconds(m_interval);
      }
    }
  }

  private void OnAIDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
  {
    a_destroyable.OnDestroyed -= OnAIDestroyed;
    a_destroyable.OnReanimated += OnAIReanimated;
    AI ai = a_destroyable.GetComponent<AI>();
    m_ai.Remove(ai);
    m_deadAI.Add(ai);
    // Only units already spawned are counted here.
    if(m_ai.Count == 0)
    {
      Complete(a_destroyable.gameObject, a_container);
    }
  }

  private void OnAIReanimated(Destroyable a_destroyable)
  {
    a_destroyable.OnDestroyed += OnAIDestroyed;
    a_destroyable.OnReanimated -= OnAIReanimated;
    AI ai = a_destroyable.GetComponent<AI>();
    m_ai.Add(ai);
    m_deadAI.Remove(ai);
    IsComplete = false;
  }

  private List<AI> m_ai = new List<AI>();
  /// <summary>
  /// Destroyed units wait here until they are reanimated.
  /// </summary>
  private List<AI> m_deadAI = new List<AI>();

  [SerializeField] private float m_delay;
  [SerializeField] private float m_interval;
}
