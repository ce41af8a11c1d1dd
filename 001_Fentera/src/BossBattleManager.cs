using System.Collections;
using Fentera.Cameras;
using UnityEngine;

/// <summary>
/// Runs the set pieces of a boss battle level: the caravan the hero arrives in, the intro camera,
/// and the end of the challenge when the battle is lost. Lives in the boss battle scene.
/// </summary>
public class BossBattleManager : MonoBehaviour
{
	#region Static Variables

	private static BossBattleManager m_instance;

	#endregion

	#region Inspector Variables

	[SerializeField]
	private AnimatedCamera m_introCamera;
	[SerializeField]
	private Transform m_introCameraParent;
	[SerializeField]
	private AnimatedProp m_caravan;
	[SerializeField]
	private string m_caravanSwitchTrigger = "caravan_switch";
	[SerializeField]
	private GameObject[] m_activateOnInit = new GameObject[0];

	#endregion

	#region Member Variables

	private float m_oldCameraEaseDuration = -1.0f;
	private bool m_initialised;

	#endregion

	#region Properties

	public static BossBattleManager Instance
	{
		get { return m_instance; }
	}

	public AnimatedCamera IntroCamera
	{
		get { return m_introCamera; }
	}

	public Transform IntroCameraParent
	{
		get { return m_introCameraParent != null ? m_introCameraParent : transform; }
	}

	/// <summary>
	/// The player camera's ease duration before the intro changed it; given back once the fight has
	/// transitioned in.
	/// </summary>
	public float OldCameraEaseDuration
	{
		get { return m_oldCameraEaseDuration; }
		set { m_oldCameraEaseDuration = value; }
	}

	#endregion

	#region Unity Functions

	private void Awake()
	{
		m_instance = this;
	}

	private void OnDestroy()
	{
		CombatEncounter.OnTransitionInComplete -= OnCombatEncounterTransitionInComplete;

		RestoreCameraEaseDuration();

		if (m_instance == this)
		{
			m_instance = null;
		}
	}

	#endregion

	#region Public Functions

	/// <summary>
	/// Gets the level ready for the battle; waits until the player is in the level.
	/// </summary>
	public IEnumerator Init()
	{
		if (m_initialised)
		{
			yield break;
		}

		while (PlayerController.Instance == null)
		{
			yield return null;
		}

		for (int i = 0; i < m_activateOnInit.Length; ++i)
		{
			if (m_activateOnInit[i] != null)
			{
				m_activateOnInit[i].SetActive(true);
			}
		}

		// The battle's combatants are the level's own (its descriptor's spawners): cached now, placed at the level's
		// spawn points once the transition allows spawning, unless the level-in's dev run has placed them already
		CombatEncounter combatEncounter = CombatEncounter.Instance;
		if (combatEncounter != null && combatEncounter.EnemySpawners.Count == 0 && combatEncounter.FriendlySpawners.Count == 0)
		{
			if (LevelPool.Instance == null)
			{
				new GameObject("Level Pool").AddComponent<LevelPool>();
			}
			yield return StartCoroutine(LevelPool.Instance.CacheAndBuild());

			StartCoroutine(CreateSpawners(combatEncounter, Game.Instance.ActiveGameState as ISpawnDelay));
		}

		CombatEncounter.OnTransitionInComplete += OnCombatEncounterTransitionInComplete;

		m_initialised = true;
	}

	/// <summary>
	/// The hero leaves the caravan for the battle.
	/// </summary>
	public void StartCaravanSwitch()
	{
		if (m_caravan != null && m_caravan.Model != null && m_caravan.Animator != null)
		{
			m_caravan.Animator.SetTrigger(m_caravanSwitchTrigger);
		}
	}

	public void TriggerEffect(string a_event)
	{
		if (m_caravan != null)
		{
			m_caravan.TriggerEffect(a_event);
		}
	}

	public void CompleteChallenge(Challenge.StatusType a_status)
	{
		Challenge challenge = Challenge.Instance;
		if (challenge != null)
		{
			challenge.SetStatus(a_status);
		}
	}

	#endregion

	#region Private Functions

	private IEnumerator CreateSpawners(CombatEncounter a_combatEncounter, ISpawnDelay a_spawnDelay)
	{
		while (a_spawnDelay != null && !a_spawnDelay.StartSpawn)
		{
			yield return null;
		}

		CombatEncounter.Data data = a_combatEncounter.GetData();
		for (int i = 0; i < data.EnemySpawners.Count; ++i)
		{
			a_combatEncounter.CreateSpawner(new SpawnerInfo() { Team = TeamType.Enemy, Index = i });
		}
		for (int i = 0; i < data.FriendlySpawners.Count; ++i)
		{
			a_combatEncounter.CreateSpawner(new SpawnerInfo() { Team = TeamType.Player, Index = i });
		}
	}

	private void OnCombatEncounterTransitionInComplete(CombatEncounter a_combatEncounter)
	{
		CombatEncounter.OnTransitionInComplete -= OnCombatEncounterTransitionInComplete;
		RestoreCameraEaseDuration();
	}

	private void RestoreCameraEaseDuration()
	{
		if (m_oldCameraEaseDuration >= 0.0f && PlayerCamera.Instance != null)
		{
			PlayerCamera.Instance.EaseDuration = m_oldCameraEaseDuration;
			m_oldCameraEaseDuration = -1.0f;
		}
	}

	#endregion
}
