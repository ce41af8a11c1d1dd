/*
 * Base for components that place AI units from serialized templates, each pairing a source
 * transform with an AIRef link. Create takes a spawner from the level pool or instantiates one,
 * then stamps its team and card. Preload requests each template's assets, and the protected Spawn
 * overloads build units that subclasses track and report through the card and OnAISpawned.
 * Subclasses call Complete once their units are gone, which sets IsComplete and raises
 * OnAISpawnerCompleted. ClaimShowcase ties a darkening light to a unit while the level intro runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class AISpawner : MonoBehaviour
{
  public delegate void OnAISpawnerCompletedHandler(
    AISpawner a_aiSpawner,
    GameObject a_finalObject,
    ICombatEffectContainer a_finalEffectContainer);

  public delegate void OnAISpawnedHandler(AI a_ai);

  public OnAISpawnedHandler OnAISpawned;
  public OnAISpawnerCompletedHandler OnAISpawnerCompleted;

  public abstract IEnumerable<AI> AI { get; }

  /// <summary>
  /// By default there is one unit per base template; subclasses with other template sets override
  /// this.
  /// </summary>
  public virtual int Count
  {
    get { return m_templates.Length; }
  }

  public Template[] Templates
  {
    get { return m_templates; }
  }

  [System.Serializable]
  public class Template
  {
    public Transform Source;

    public AIRef Ref
    {
      get { return m_refLink.Resolve(); }
    }

    [SerializeField] private AIRefLink m_refLink = new AIRefLink();
  }

  public bool IsComplete
  {
    get { return m_complete; }
    set { m_complete = value; }
  }

  public AIRef SpecialRef
  {
    get { return m_specialRef; }
    // Setting a non-null ref turns HasShowcase on. Setting null, as ClaimShowcase does, leaves it
    // on.
    set
    {
      m_specialRef = value;
      if(m_specialRef != null)
      {
        m_hasShowcase = true;
      }
    }
  }

  public bool HasShowcase { get { return m_hasShowcase; } }

  public TeamType Team
  {
    get { return m_team; }
  }

  public SpawnerCard Card
  {
    get { return m_card; }
  }

  public static AISpawner Create(AISpawner a_prefab, SpawnerCard a_card, TeamType a_team, Transform a_parent, Vector3 a_position, Quaternion a_rotation)
  {
    AISpawner spawner = null;

    // A pooled spawner is reparented, given the parent's layer, placed and reactivated. When there
    // is no pool or the pool yields nothing, a fresh instance is made.
    if(LevelPool.Instance != null)
    {
      spawner = LevelPool.Instance.Get(a_prefab);
      if(spawner != null)
      {
        ObjectUtils.SetParent(spawner, a_parent);
        ObjectUtils.SetLayerRecursively(spawner.gameObject, 0, a_parent.gameObject.layer);
        spawner.transform.position = a_position;
        spawner.transform.rotation = a_rotation;
        spawner.gameObject.SetActive(true);
      }
    }

    if(spawner == null)
    {
      spawner = ObjectUtils.Instantiate(a_prefab, a_parent, a_position, a_rotation, true);
    }

    // Team and card are set on both paths, so a pooled spawner never keeps these values from its
    // last use.
    spawner.m_team = a_team;
    spawner.m_card = a_card;

    return spawner;
  }

  public virtual void Preload()
  {
    Preload(m_templates);
  }

  protected void Preload(Template[] a_templates)
  {
    foreach(Template template in a_templates)
    {
      template.Ref.Preload();
    }
  }

  /// <summary>
  /// Same as Preload but takes params, so single templates can be passed directly.
  /// </summary>
  protected void PreloadMultiple(params Template[] a_templates)
  {
    foreach(Template template in a_templates)
    {
      template.Ref.Preload();
    }
  }

  protected void Complete(GameObject a_finalObject, ICombatEffectContainer a_finalEffectContainer)
  {
    // The flag is set before the event fires, so handlers already see IsComplete as true.
    m_complete = true;
    if(OnAISpawnerCompleted != null)
    {
      OnAISpawnerCompleted(this, a_finalObject, a_finalEffectContainer);
    }
  }

  protected AI Spawn(Template a_template, bool a_skipPool = false)
  {
    return Spawn(a_template, a_skipPool, a_template.Source.position, a_template.Source.rotation);
  }

  protected AI Spawn(Template a_template, bool a_skipPool, Vector3 a_position, Quaternion a_rotation)
  {
    // Relies on the ref's preload having finished, since ResolveAIPrefab only returns what
    // WaitForPreload stored.
    AI aiPrefab = a_template.Ref.ResolveAIPrefab();
    AI newAI = null;

    if(LevelPool.Instance != null && !a_skipPool)
    {
      newAI = LevelPool.Instance.Get(aiPrefab);
      if(newAI != null)
      {
        Transform transform = newAI.transform;
        transform.parent = null;
        transform.position = a_position;
        transform.rotation = a_rotation;
        newAI.gameObject.SetActive(true);
      }
    }

    if(newAI == null)
    {
      newAI = Instantiate(aiPrefab, a_position, a_rotation) as AI;
    }

    // Init runs before OnSpawned and the spawn stimulus, so the unit knows its ref and spawner
    // when it reacts; listeners are told last.
    newAI.Init(a_template.Ref, this);
    newAI.OnSpawned();

    Actor newActor = newAI.GetComponent<Actor>();
    if(newActor != null)
    {
      newActor.PostStimulus(new StimulusSpawn(null));
    }

    Targetable newTargetable = newAI.GetComponent<Targetable>();
    if(newTargetable != null)
    {
      newTargetable.InitialTeam = m_team;
    }

    if(m_card != null)
    {
      m_card.OnChildSpawned(newAI);
    }

    if(OnAISpawned != null)
    {
      OnAISpawned(newAI);
    }

    return newAI;
  }

  public void ClaimShowcase(AIRef a_aiRef, Transform a_actorTransform)
  {
    SpecialRef = null;
    Transform source = null;

    // Only the first template whose ref matches is used, and with no match nothing is tracked.
    for(int i = 0; i < m_templates.Length; i++)
    {
      if(m_templates[i].Ref == a_aiRef)
      {
        source = m_templates[i].Source;
        break;
      }
    }

    if(source == null)
    {
      return;
    }

    StartCoroutine(TransformTrackUnit(source, a_actorTransform));
  }

  private IEnumerator TransformTrackUnit(Transform a_transform, Transform a_unit)
  {
    // Ends at once unless the game is in the level-in state and the template's source has a darken
    // light. Otherwise the light follows the unit each frame until that state can proceed.
    var darkenLight = a_transform.GetComponentInChildren<Fentera.PostProcess.WorldDarkenLight>();
    var gameStateLevelIn = Game.Instance.ActiveGameState as GameState_Level_In;

    if(gameStateLevelIn == null || darkenLight == null)
    {
      yield break;
    }

    while(!gameStateLevelIn.CanProceed)
    {
      darkenLight.transform.position = a_unit.position;
      yield return null;
    }
  }

  public bool Brimstone { get; set; }

  public virtual IEnumerable<Template> AllTemplates
  {
    get { return m_templates; }
  }

  [SerializeField] protected Template[] m_templates;
  private bool m_complete;
  private AIRef m_specialRef;
  private TeamType m_team;
  private SpawnerCard m_card;
  private bool m_hasShowcase;
}
