using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One fight: creates the spawners of both teams, runs the clock, follows the objectives and the
/// player's life, and ends in success or failure. Lives for the length of the level.
/// </summary>
public class CombatEncounter : MonoBehaviour
{
	#region Types

	public delegate void CombatEncounterDelegate(CombatEncounter a_combatEncounter);
	public delegate IEnumerator LevelOutAction();

	/// <summary>
	/// Whether every objective or any one of them must be met.
	/// </summary>
	public enum ObjectiveRequirementType
	{
		All,
		Any
	}

	/// <summary>
	/// What the encounter is made of; built by the combat task (or set in the scene for test runs).
	/// </summary>
	[Serializable]
	public class Data
	{
		public List<CombatObjective> Objectives = new List<CombatObjective>();
		public ObjectiveRequirementType ObjectiveRequirement = ObjectiveRequirementType.All;
		public List<SpawnerCard> SpawnerCards = new List<SpawnerCard>();
		public List<AISpawner> EnemySpawners = new List<AISpawner>();
		public List<AISpawner> FriendlySpawners = new List<AISpawner>();
		public float Duration;
		public bool ShowTutorialHints;
		public bool SuppressCompanionVoice;
		public UIDialogue TutorialUIDialoguePrefab;
		public VariableString TimerText = new VariableString();
		public StringLibrary StringLibrary;
	}

	/// <summary>
	/// How the encounter ended, and the object the end camera looks at.
	/// </summary>
	public class CompleteContext
	{
		public bool Success;
		public GameObject FinalObject;
		public bool IsInCameraFrustum;
	}

	#endregion Types

	#region Static Variables

	private static CombatEncounter s_instance;

	public static CombatEncounterDelegate OnStarted;
	public static CombatEncounterDelegate OnComplete;
	public static CombatEncounterDelegate OnFailed;
	public static CombatEncounterDelegate OnTransitionIn;
	public static CombatEncounterDelegate OnTransitionInComplete;

	#endregion

	#region Member Variables

	private Data m_data = new Data();

	private List<AISpawner> m_enemySpawners = new List<AISpawner>();
	private List<AISpawner> m_friendlySpawners = new List<AISpawner>();
	private List<AI> m_ai = new List<AI>();
	private List<LevelOutAction> m_onLevelOutActions = new List<LevelOutAction>();
	private HashSet<CombatObjective> m_metObjectives = new HashSet<CombatObjective>();

	private CompleteContext m_encounterCompleteContext;
	private GameObject m_lastFinalObject;
	private Destroyable m_playerDestroyable;

	private CombatEncounterDelegate m_onDurationElapsedEvent;

	private float m_timeElapsed;
	private bool m_allowInput;
	private bool m_started;
	private bool m_finished;
	private bool m_durationElapsed;
	private bool m_endPending;

	#endregion

	#region Properties

	public static CombatEncounter Instance
	{
		get { return s_instance; }
	}

	/// <summary>
	/// Whether the player may act; cleared during transitions.
	/// </summary>
	public bool AllowInput
	{
		get { return m_allowInput; }
		set { m_allowInput = value; }
	}

	public List<AISpawner> EnemySpawners
	{
		get { return m_enemySpawners; }
	}

	public List<AISpawner> FriendlySpawners
	{
		get { return m_friendlySpawners; }
	}

	public List<CombatObjective> Objectives
	{
		get { return m_data.Objectives; }
	}

	/// <summary>
	/// The spawned combatants still in the fight, which the HUD gives health bars.
	/// </summary>
	public List<AI> AIWithHealthBars
	{
		get
		{
			m_ai.RemoveAll(ai => ai == null);
			return m_ai.Where(ai => ai.gameObject.activeInHierarchy).ToList();
		}
	}

	/// <summary>
	/// Seconds the fight lasts; zero or less for no limit.
	/// </summary>
	public float Duration
	{
		get { return m_data.Duration; }
	}

	public float TimeElapsed
	{
		get { return m_timeElapsed; }
	}

	public bool HasDurationElapsed
	{
		get { return m_durationElapsed; }
	}

	public bool ShowTutorialHints
	{
		get { return m_data.ShowTutorialHints; }
	}

	public CombatEncounterDelegate OnDurationElapsedEvent
	{
		get { return m_onDurationElapsedEvent; }
		set { m_onDurationElapsedEvent = value; }
	}

	/// <summary>
	/// Coroutines run one after the other while the level is left (e.g. to hand back stolen
	/// equipment).
	/// </summary>
	public List<LevelOutAction> OnLevelOutActions
	{
		get { return m_onLevelOutActions; }
	}

	/// <summary>
	/// Null until the encounter has ended.
	/// </summary>
	public CompleteContext EncounterCompleteContext
	{
		get { return m_encounterCompleteContext; }
	}

	#endregion

	#region Unity Functions

	private void Awake()
	{
		s_instance = this;

		CombatEncounterDescriptor descriptor = CombatEncounterDescriptor.Instance;
		if (descriptor != null && descriptor.CombatEncounterData != null)
		{
			m_data = descriptor.CombatEncounterData;
		}
	}

	private void Update()
	{
		// The end is told the frame after the blow that decided it, once that blow has been dealt in full (its hit
		// is still credited to the player's weapon, which a boss battle's way out clears)
		if (m_endPending)
		{
			m_endPending = false;
			CombatEncounterDelegate onEnd = m_encounterCompleteContext.Success ? OnComplete : OnFailed;
			if (onEnd != null)
			{
				onEnd(this);
			}
			return;
		}

		if (!m_started || m_finished)
		{
			return;
		}

		m_timeElapsed += Time.deltaTime;

		if (!m_durationElapsed && m_data.Duration > 0.0f && m_timeElapsed >= m_data.Duration)
		{
			m_durationElapsed = true;
			if (m_onDurationElapsedEvent != null)
			{
				m_onDurationElapsedEvent(this);
			}
		}
	}

	private void OnDestroy()
	{
		if (m_playerDestroyable != null)
		{
			m_playerDestroyable.OnDestroyed -= OnPlayerDestroyed;
		}

		UnsubscribeSpawners(m_enemySpawners);
		UnsubscribeSpawners(m_friendlySpawners);

		if (s_instance == this)
		{
			s_instance = null;
		}
	}

	#endregion

	#region Public Functions

	public Data GetData()
	{
		return m_data;
	}

	public T GetObjective<T>() where T : CombatObjective
	{
		for (int i = 0; i < m_data.Objectives.Count; ++i)
		{
			T objective = m_data.Objectives[i] as T;
			if (objective != null)
			{
				return objective;
			}
		}
		return null;
	}

	/// <summary>
	/// Creates the spawner of a_spawnerInfo at its spawn point in the current level: the card's
	/// spawner, or the scene's for runs without cards.
	/// </summary>
	public AISpawner CreateSpawner(SpawnerInfo a_spawnerInfo)
	{
		AISpawner prefab = null;
		if (a_spawnerInfo.Card != null)
		{
			prefab = a_spawnerInfo.Card.AISpawnerPrefab;
		}
		else
		{
			List<AISpawner> spawners = a_spawnerInfo.Team == TeamType.Player ? m_data.FriendlySpawners : m_data.EnemySpawners;
			if (a_spawnerInfo.Index >= 0 && a_spawnerInfo.Index < spawners.Count)
			{
				prefab = spawners[a_spawnerInfo.Index];
			}
		}

		if (prefab == null)
		{
			Debug.LogError("CombatEncounter: no spawner for " + a_spawnerInfo.Team + " " + a_spawnerInfo.Index);
			return null;
		}

		int location = a_spawnerInfo.LocationIndex >= 0 ? a_spawnerInfo.LocationIndex : a_spawnerInfo.Index;
		Transform parent = LevelManager.Instance.CurrentLevel.GetSpawner(a_spawnerInfo.Team, location);

		AISpawner spawner = AISpawner.Create(prefab, a_spawnerInfo.Card, a_spawnerInfo.Team, parent, parent.position, parent.rotation);

		spawner.OnAISpawned += OnAISpawned;
		spawner.OnAISpawnerCompleted += OnAISpawnerCompleted;

		if (a_spawnerInfo.Team == TeamType.Player)
		{
			m_friendlySpawners.Add(spawner);
		}
		else
		{
			m_enemySpawners.Add(spawner);
		}

		return spawner;
	}

	/// <summary>
	/// Starts the fight: the clock runs, the objectives start and the player's death is watched.
	/// </summary>
	public void Begin()
	{
		if (m_started)
		{
			return;
		}

		m_started = true;
		m_timeElapsed = 0.0f;

		PlayerController playerController = PlayerController.Instance;
		if (playerController != null)
		{
			m_playerDestroyable = playerController.GetComponent<Destroyable>();
			if (m_playerDestroyable != null)
			{
				m_playerDestroyable.OnDestroyed += OnPlayerDestroyed;
			}
		}

		for (int i = 0; i < m_data.Objectives.Count; ++i)
		{
			m_data.Objectives[i].Init(this, null);
		}

		if (OnStarted != null)
		{
			OnStarted(this);
		}

		// Without objectives the fight is won by beating every enemy spawner
		if (m_data.Objectives.Count == 0)
		{
			CheckSpawnersComplete();
		}
	}

	/// <summary>
	/// An objective was met; the encounter succeeds when the requirement is.
	/// </summary>
	public void ObjectiveComplete(CombatObjective a_objective, CompleteContext a_context)
	{
		if (m_finished)
		{
			return;
		}

		m_metObjectives.Add(a_objective);

		bool complete = m_data.ObjectiveRequirement == ObjectiveRequirementType.Any
			|| m_data.Objectives.All(o => m_metObjectives.Contains(o));

		if (complete)
		{
			Complete(a_context);
		}
	}

	/// <summary>
	/// An objective can no longer be met; the encounter fails.
	/// </summary>
	public void ObjectiveFailed(CombatObjective a_objective, CompleteContext a_context)
	{
		if (m_finished)
		{
			return;
		}

		if (m_data.ObjectiveRequirement == ObjectiveRequirementType.Any && m_data.Objectives.Any(o => o != a_objective && !m_metObjectives.Contains(o)))
		{
			// Another objective may still be met
			return;
		}

		Fail(a_context);
	}

	/// <summary>
	/// Runs the level out actions, one after the other.
	/// </summary>
	public IEnumerator LevelOut()
	{
		LevelOutAction[] actions = m_onLevelOutActions.ToArray();
		for (int i = 0; i < actions.Length; ++i)
		{
			IEnumerator routine = actions[i]();
			if (routine != null)
			{
				yield return StartCoroutine(routine);
			}
		}
	}

	#endregion

	#region Private Functions

	private void Complete(CompleteContext a_context)
	{
		if (m_finished)
		{
			return;
		}

		m_finished = true;
		m_encounterCompleteContext = FillContext(a_context, true);
		m_endPending = true;
	}

	private void Fail(CompleteContext a_context)
	{
		if (m_finished)
		{
			return;
		}

		m_finished = true;
		m_encounterCompleteContext = FillContext(a_context, false);
		m_endPending = true;
	}

	private CompleteContext FillContext(CompleteContext a_context, bool a_success)
	{
		CompleteContext context = a_context != null ? a_context : new CompleteContext();
		context.Success = a_success;

		if (context.FinalObject == null)
		{
			context.FinalObject = a_success ? m_lastFinalObject : (PlayerController.Instance != null ? PlayerController.Instance.gameObject : null);
		}

		context.IsInCameraFrustum = context.FinalObject != null && IsInCameraFrustum(context.FinalObject.transform.position);
		return context;
	}

	private static bool IsInCameraFrustum(Vector3 a_position)
	{
		Camera camera = Camera.main;
		if (camera == null)
		{
			return false;
		}

		Vector3 viewport = camera.WorldToViewportPoint(a_position);
		return viewport.z > 0.0f && viewport.x >= 0.0f && viewport.x <= 1.0f && viewport.y >= 0.0f && viewport.y <= 1.0f;
	}

	private void OnAISpawned(AI a_ai)
	{
		if (a_ai != null && !m_ai.Contains(a_ai))
		{
			m_ai.Add(a_ai);
		}
	}

	private void OnAISpawnerCompleted(AISpawner a_aiSpawner, GameObject a_finalObject, ICombatEffectContainer a_finalEffectContainer)
	{
		if (a_aiSpawner.Team != TeamType.Player)
		{
			m_lastFinalObject = a_finalObject;
		}

		if (m_started && m_data.Objectives.Count == 0)
		{
			CheckSpawnersComplete();
		}
	}

	private void CheckSpawnersComplete()
	{
		if (m_enemySpawners.Count > 0 && m_enemySpawners.All(s => s == null || s.IsComplete))
		{
			Complete(new CompleteContext());
		}
	}

	private void OnPlayerDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
	{
		Fail(new CompleteContext() { FinalObject = a_destroyable.gameObject });
	}

	private void UnsubscribeSpawners(List<AISpawner> a_spawners)
	{
		for (int i = 0; i < a_spawners.Count; ++i)
		{
			AISpawner spawner = a_spawners[i];
			if (spawner != null)
			{
				spawner.OnAISpawned -= OnAISpawned;
				spawner.OnAISpawnerCompleted -= OnAISpawnerCompleted;
			}
		}
	}

	#endregion
}
