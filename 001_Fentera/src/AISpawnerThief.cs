using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns the thieves of a thief encounter, one for each template: the first one carries the
/// stolen equipment when the thief objective has some, the others carry the stolen resources. It
/// tells of each thief that dies or escapes and completes when none is left.
/// </summary>
public class AISpawnerThief : AISpawner
{
  /// <summary>
  /// A thief died.
  /// </summary>
  public Destroyable.DestroyDelegate OnDestroyed;

  /// <summary>
  /// A thief got away through its portal.
  /// </summary>
  public ThiefController.EscapeDelegate OnEscaped;

  public override IEnumerable<AI> AI
  {
    get { return m_ai; }
  }

  /// <summary>
  /// Waits m_delay, then spawns the thieves, m_interval apart.
  /// </summary>
  private IEnumerator Start()
  {
    if(m_delay > 0f)
    {
      yield return new WaitForSeconds(m_delay);
    }

    for(int i = 0; i < m_templates.Length; i++)
    {
      SpawnThief(m_templates[i]);
      if(m_interval > 0f && i < m_templates.Length - 1)
      {
        yield return new WaitForSeconds(m_interval);
      }
    }
  }

  private void SpawnThief(Template a_template)
  {
    AI ai = Spawn(a_template);
    m_ai.Add(ai);
    ++m_spawnedCount;

    ThiefController thief = ai.GetComponent<ThiefController>();
    if(thief != null)
    {
      // The model shows what the thief carries, so it is made before the thief takes its share
      thief.SelectModelPrefab(WillCarryEquipment());
      thief.InitModel();
      thief.Init();
      thief.OnEscape += OnThiefEscaped;
    }

    Destroyable destroyable = ai.GetComponent<Destroyable>();
    if(destroyable != null)
    {
      destroyable.OnDestroyed += OnThiefDestroyed;
    }
  }

  /// <summary>
  /// The next thief takes the stolen equipment when there is some and no thief has it yet.
  /// </summary>
  private static bool WillCarryEquipment()
  {
    CombatEncounter encounter = CombatEncounter.Instance;
    CombatObjectiveThief objective = encounter != null ? encounter.GetObjective<CombatObjectiveThief>() : null;
    return objective != null && (objective.DevStealEquipment || objective.StolenEquipmentCard != null) && !objective.HasStolenEquipmentBeenAssigned;
  }

  private void OnThiefDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
  {
    a_destroyable.OnDestroyed -= OnThiefDestroyed;

    ThiefController thief = a_destroyable.GetComponent<ThiefController>();
    if(thief != null)
    {
      thief.OnEscape -= OnThiefEscaped;
    }

    if(OnDestroyed != null)
    {
      OnDestroyed(a_destroyable, a_container);
    }

    Remove(a_destroyable.GetComponent<AI>(), a_destroyable.gameObject, a_container);
  }

  /// <summary>
  /// An escaped thief leaves the fight with what it carries.
  /// </summary>
  private void OnThiefEscaped(ThiefController a_controller)
  {
    a_controller.OnEscape -= OnThiefEscaped;

    Destroyable destroyable = a_controller.GetComponent<Destroyable>();
    if(destroyable != null)
    {
      destroyable.OnDestroyed -= OnThiefDestroyed;
    }

    if(OnEscaped != null)
    {
      OnEscaped(a_controller);
    }

    Remove(a_controller.GetComponent<AI>(), a_controller.gameObject, null);
    Destroy(a_controller.gameObject);
  }

  private void Remove(AI a_ai, GameObject a_finalObject, ICombatEffectContainer a_container)
  {
    m_ai.Remove(a_ai);
    // Thieves still to come keep the spawner open
    if(m_ai.Count == 0 && m_spawnedCount >= m_templates.Length && !IsComplete)
    {
      Complete(a_finalObject, a_container);
    }
  }

  private List<AI> m_ai = new List<AI>();
  private int m_spawnedCount;

  [SerializeField] private float m_delay;
  [SerializeField] private float m_interval;
}
