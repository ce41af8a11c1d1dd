/*
 * Keeps a wave of units topped up toward a goal count while some self units stay alive. Start
 * spawns the self and initial templates once, then a coroutine cycles through the base templates
 * until live wave units plus initial units reach m_goal. Each group has its own destroy handler,
 * and wave and initial units can be reanimated and rejoin their live list. The spawner completes
 * only when the self, wave and initial lists are all empty. Destruction of the parent Destroyable
 * removes the self units at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AISpawnerGoal : AISpawner
{
  public override IEnumerable<AI> AI
  {
    get { return m_ai; }
  }

  public Template[] Initial
  {
    get { return m_initial; }
  }
  
  public Template[] Self
  {
    get { return m_self; }
  }

  private void Start()
  {
    // The parent's destruction ends spawning and takes the self units down with it.
    var parent = ObjectUtils.GetParent<Destroyable>(transform);
    if(parent != null)
    {
      parent.OnDestroyed += OnDestroyed;
    }
    
    for(int i = 0; i < m_self.Length; i++)
    {
      var template = m_self[i];
      var ai = Spawn(template);
      Destroyable destroyable = ai.GetComponent<Destroyable>();
      destroyable.OnDestroyed += OnSelfAIDestroyed;
      m_selfAI.Add(ai);
    }

    for(int i = 0; i < m_initial.Length; i++)
    {
      var template = m_initial[i];
      var ai = Spawn(template);
      Destroyable destroyable = ai.GetComponent<Destroyable>();
      destroyable.OnDestroyed += OnInitialAIDestroyed;
      m_initialAI.Add(ai);
    }

    StartCoroutine(Spawn());
  }

  public override void Preload()
  {
    base.Preload();
    Preload(m_initial);
    Preload(m_self);
  }

  public void Reset()
  {
    // Stopping coroutines mid-spawn leaves m_isSpawning set, so Reset restarts only a spawn that
    // was interrupted.
    StopAllCoroutines();
    if(m_isSpawning)
    {
      StartCoroutine(Spawn());
    }
  }

  private void OnDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
  {
    StopAllCoroutines();
    
    for(int i = 0; i < m_selfAI.Count; i++)
    {
      Destroyable destroyable = m_selfAI[i].GetComponent<Destroyable>();
      destroyable.OnDestroyed -= OnSelfAIDestroyed;
      Destroy(m_selfAI[i].gameObject);
    }
    m_selfAI.Clear();

    // The self units were just cleared, so completion only waits on wave and initial units; if any
    // remain, their destroy handlers finish the job.
    if(m_ai.Count == 0 && m_initialAI.Count == 0)
    {
      Complete(a_destroyable.gameObject, a_container);
    }
  }

  private void OnAIDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
  {
    a_destroyable.OnDestroyed -= OnAIDestroyed;
    a_destroyable.OnReanimated += OnAIReanimated;
    AI ai = a_destroyable.GetComponent<AI>();
    m_ai.Remove(ai);
    m_deadAI.Add(ai);
    // With the self units gone, no refill is possible and the only question is completion.
    // Otherwise a lost unit starts a refill, unless one is already running.
    if(m_selfAI.Count == 0)
    {
      if(m_ai.Count == 0 && m_initialAI.Count == 0)
      {
        Complete(a_destroyable.gameObject, a_container);
      }
    }
    else if(!m_isSpawning)
    {
      StartCoroutine(Spawn());
    }
  }

  private void OnAIReanimated(Destroyable a_destroyable)
  {
    a_destroyable.OnDestroyed += OnAIDestroyed;
    a_destroyable.OnReanimated -= OnAIReanimated;
    AI ai = a_destroyable.GetComponent<AI>();
    m_ai.Add(ai);
    m_deadAI.Remove(ai);
    // A reanimated unit makes the spawner incomplete again.
    IsComplete = false;
  }

  private void OnInitialAIDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
  {
    a_destroyable.OnDestroyed -= OnInitialAIDestroyed;
    a_destroyable.OnReanimated += OnInitialAIReanimated;
    AI ai = a_destroyable.GetComponent<AI>();
    m_initialAI.Remove(ai);
    m_deadInitialAI.Add(ai);
    if(m_selfAI.Count == 0 && m_ai.Count == 0 && m_initialAI.Count == 0)
    {
      Complete(a_destroyable.gameObject, a_container);
    }
  }

  private void OnInitialAIReanimated(Destroyable a_destroyable)
  {
    a_destroyable.OnDestroyed += OnInitialAIDestroyed;
    a_destroyable.OnReanimated -= OnInitialAIReanimated;
    AI ai = a_destroyable.GetComponent<AI>();
    m_initialAI.Add(ai);
    m_deadInitialAI.Remove(ai);
    IsComplete = false;
  }

  private void OnSelfAIDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
  {
    a_destroyable.OnDestroyed -= OnSelfAIDestroyed;
    m_selfAI.Remove(a_destroyable.GetComponent<AI>());
    if(m_selfAI.Count == 0 && m_ai.Count == 0 && m_initialAI.Count == 0)
    {
      Complete(a_destroyable.gameObject, a_container);
    }
  }

  private IEnumerator Spawn()
  {
    m_isSpawning = true;

    // Waits for the play state to become active before the first delay.
    var gameStateLevelPlay = Game.Instance.ActiveGameState as GameState_Level_Play;

    while(gameStateLevelPlay == null)
    {
      gameStateLevelPlay = Game.Instance.ActiveGameState as GameState_Level_Play;
      yield return null;
    }

    yield return new WaitForSeconds(m_delay);

    // Spawning stops once all self units are gone or there are no base templates. Example: with
    // goal 3, one initial unit alive and two templates, units spawn from templates 0 and 1, the
    // index wraps to 0, and the loop breaks at 2 wave units plus 1 initial unit.
    while(m_ai.Count + m_initialAI.Count < m_goal && m_currentIndex < m_templates.Length && m_selfAI.Count > 0)
    {
      Template template = m_templates[m_currentIndex++];
      AI ai = Spawn(template);
      Destroyable destroyable = ai.GetComponent<Destroyable>();
      destroyable.OnDestroyed += OnAIDestroyed;

      if(m_currentIndex >= m_templates.Length)
      {
        m_currentIndex = 0;
      }

      m_ai.Add(ai);

      // Breaking here skips the interval wait after the last needed unit.
      if(m_ai.Count + m_initialAI.Count >= m_goal)
      {
        break;
      }

      yield return new WaitForSeconds(m_interval);
    }

    m_isSpawning = false;
  }

  /// <summary>
  /// Yields the base templates, then the initial ones, then the self ones, so callers see every
  /// group.
  /// </summary>
  public override IEnumerable<Template> AllTemplates
  {
    get
    {
      foreach(var template in base.AllTemplates)
      {
        yield return template;
      }

      foreach(var initial in m_initial)
      {
        yield return initial;
      }

      foreach(var self in m_self)
      {
        yield return self;
      }
    }
  }

  [SerializeField] private Template[] m_initial;
  [SerializeField] private Template[] m_self;
  [SerializeField] private float m_delay;
  [SerializeField] private float m_interval;
  [SerializeField] private int m_goal;
  private int m_currentIndex;
  private bool m_isSpawning;

  private List<AI> m_ai = new List<AI>();
  /// <summary>
  /// Destroyed wave and initial units sit in these dead lists until reanimation moves them back.
  /// </summary>
  private List<AI> m_deadAI = new List<AI>();
  private List<AI> m_initialAI = new List<AI>();
  private List<AI> m_deadInitialAI = new List<AI>();
  private List<AI> m_selfAI = new List<AI>();
}
