/*
 * Runs one combat encounter as a graph task, from companion setup to the return to the map. Setup
 * waits on a bool flag for each callback-driven stage in turn: the companion, then the pre-combat
 * events, then objective preparation. It then switches to GameState_Level_In, whose static
 * delegates pull environment, faction, prefab and level setup from this task. Each of those
 * handlers detaches itself on first use. Encounter completion or failure leads through ExitCombat
 * into GameState_Level_Out, then equipment rewards, then the map or post state. A chain of
 * post-combat events finishes with EndAction(true). The static m_runningTask exposes the task that
 * is currently running.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using Fentera;
using Fentera.EnvironmentalStates;
using Action = System.Action;


/// <summary>
/// Display name "Combat" comes from the Name attribute; the interfaces let other code read the
/// Combat keyword and reach the objectives as card holders.
/// </summary>
[Name("Combat")]
public class CombatTask : ObservableTask, IKeywordOwner, ICardHolderProxy
{
	public delegate IEnumerator CombatDelegate(CombatTask a_combatTask);


	/// <summary>
	/// When a SceneSet supplies the scene and this is Random, GetEnvironmentState returns the type
	/// picked together with the scene instead of this value.
	/// </summary>
	[SerializeField, HideInInspector]
	public BBParameter<EnvironmentStateType> m_environmentStateType;
	[SerializeField, HideInInspector]
	public BBParameter<bool> m_environmentStateRandom;
	[SerializeField, HideInInspector]
	public BBParameter<EnvironmentStateFaction> m_environmentStateFaction;
	[SerializeField, HideInInspector]
	public BBParameter<LevelPropAssetBundleLink> m_questPrefab;
	/// <summary>
	/// OnCombatComplete writes true and OnCombatFailed writes false, so the graph can branch on the
	/// outcome after the task ends.
	/// </summary>
	[SerializeField, HideInInspector]
	public BBParameter<bool> m_successVar = new BBParameter<bool>();
	/// <summary>
	/// Copied into the combat data in PrepareCombat, prepared one by one in list order, and told of
	/// the combat exit in ExitCombat; info and GetCardHolders skip null entries.
	/// </summary>
	[SerializeField, HideInInspector]
	[IncludeParseVariables]
	public List<CombatObjective> m_objectives = new List<CombatObjective>();
	/// <summary>
	/// A resolved m_scene wins over m_sceneSet in TargetScene; Validate reports the case where both
	/// resolve to null.
	/// </summary>
	[SerializeField, HideInInspector]
	public SceneLink m_scene = new SceneLink();
	[SerializeField, HideInInspector]
	public SceneSetLink m_sceneSet = new SceneSetLink();
	/// <summary>
	/// When true and the companion card is not already in the friendly container, HandleCompanion
	/// activates the card into combat; otherwise any companion already there goes back to the
	/// companion hand.
	/// </summary>
	[SerializeField, HideInInspector]
	public BBParameter<bool> m_autoUseCompanion = new BBParameter<bool>(true);
	[SerializeField, HideInInspector]
	public BBParameter<bool> m_suppressCompanionVoice = new BBParameter<bool>();
	[SerializeField, HideInInspector]
	public bool m_isStairCombatEncounter;
	[SerializeField, HideInInspector]
	public BBParameter<bool> m_showTutorialHints = new BBParameter<bool>(false);
	[SerializeField, HideInInspector]
	public UIDialogue m_tutorialUIDialoguePrefab;
	/// <summary>
	/// Passed into the combat data; info prints a timer line when this parameter is not marked none
	/// or its value is positive.
	/// </summary>
	[SerializeField, HideInInspector]
	public BBParameter<float> m_duration;
	[SerializeField, HideInInspector]
	[IncludeParseVariables]
	public VariableString m_timerText = new VariableString();
	/// <summary>
	/// Receives the encounter's TimeElapsed in ExitCombat.
	/// </summary>
	[SerializeField, HideInInspector]
	public BBParameter<float> m_timeElapsed = new BBParameter<float>();
	/// <summary>
	/// With m_chooseSpecificCaravanEnvironment, decides in OnCleanup whether the caravan gets
	/// m_postCombatCaravanEnvironment as its pending state or simply advances its cycle.
	/// </summary>
	[SerializeField, HideInInspector]
	public BBParameter<bool> m_changeCaravanEnvironmentPostCombat;
	[SerializeField, HideInInspector]
	public BBParameter<bool> m_chooseSpecificCaravanEnvironment;
	[SerializeField, HideInInspector]
	public BBParameter<EnvironmentStateCaravanType> m_postCombatCaravanEnvironment;
	[SerializeField, HideInInspector]
	public BBParameter<CombatEncounter.ObjectiveRequirementType> m_objectiveRequirement = new BBParameter<CombatEncounter.ObjectiveRequirementType>();


	/// <summary>
	/// Set in Setup and cleared by OnStop or by the game's static reset; it is a single static
	/// field, so it holds one task at most.
	/// </summary>
	public static CombatTask RunningTask { get { return m_runningTask; } }
	protected override bool YieldOnCamera { get { return false; } }
	public List<CombatObjective> Objectives { get { return m_objectives; } }
	public Scene Scene { get { return m_scene.Resolve(); } }
	public SceneSet SceneSet { get { return m_sceneSet.Resolve(); } }
	protected override Menu Menu { get { return MenuManager.Instance.CombatTaskMenu; } }
	/// <summary>
	/// Builds the editor summary: the scene set name or environment type, the faction, the quest
	/// prefab when one is set, the objective summaries in italics, the timer and the post-combat
	/// caravan change.
	/// </summary>
	protected override string info
	{
		get
		{
			string log = base.info;

			if (SceneSet != null)
			{
				log += " (" + SceneSet.name + ")";
			}
			else
			{
				log += " (" + m_environmentStateType.ToString() + ")";
			}

			log += " (" + m_environmentStateFaction.ToString() + ")";

			if (m_questPrefab != null && !m_questPrefab.isNull && !m_questPrefab.isNone && !m_questPrefab.value.IsNull)
			{
				log += "\nPrefab:(" + m_questPrefab.ToString() + ")";
			}

			if (m_objectives.Count > 0)
			{
				log += "\n\n<i>Objectives:\n";

				foreach (CombatObjective curObjective in m_objectives)
				{
					if (curObjective != null)
					{
						log += curObjective.Summary + "\n";
					}
				}

				log += "</i>";
			}

			if (!m_duration.isNone || m_duration.value > 0f)
			{
				log += "timer: " + m_duration +
					" |" + m_timerText.GetPreview(StringLibrary) + "|";
			}

			if (m_changeCaravanEnvironmentPostCombat.value)
			{
				log += "\nChange Post Combat Environment state to " + (m_chooseSpecificCaravanEnvironment.value ? m_postCombatCaravanEnvironment.value.ToString() : "Next in cycle");
			}

			return log;
		}
	}
	/// <summary>
	/// Null when the owning graph system is not an IStringLibraryOwner; the same value is handed to
	/// the combat data for the timer text.
	/// </summary>
	private StringLibrary StringLibrary
	{
		get { var libraryOwner = ownerSystem as IStringLibraryOwner; return libraryOwner != null ? libraryOwner.StringLibrary : null; }
	}
	public override ICameraProperties Camera { get { return CardCamera.Instance.MapCamera; } }
	private static CombatTask m_runningTask;
	/// <summary>
	/// Built in PrepareCombat and handed to CombatEncounterDescriptor in InitLevel.
	/// </summary>
	private CombatEncounter.Data m_combatData;
	/// <summary>
	/// Written only as a side effect of reading TargetScene with a SceneSet.
	/// </summary>
	private EnvironmentStateType m_randomlyChosenEnvironmentStateType;
	/// <summary>
	/// Without a fixed Scene, every read calls SceneSet.GetRandomScene again and overwrites
	/// m_randomlyChosenEnvironmentStateType. PrepareCombat reads it once, so the type
	/// GetEnvironmentState returns later belongs to the scene that was passed to the level state.
	/// </summary>
	public Scene TargetScene
	{
		get
		{
			if (Scene != null)
			{
				return Scene;
			}
			else
			{
				if (SceneSet != null)
				{
				    SceneResult result = SceneSet.GetRandomScene();

					if (result == null)
					{
						return null;
					}

					m_randomlyChosenEnvironmentStateType = result.Type;
					return result.Scene;
				}

				return null;
			}
		}
	}


	/// <summary>
	/// Hooked to Game.OnStaticReset in Setup and unhooked in OnStop, so a static reset mid-task
	/// drops the reference.
	/// </summary>
	private static void StaticReset()
	{
		m_runningTask = null;
	}

	protected override void OnStop()
	{
		m_runningTask = null;

		Game.OnStaticReset -= StaticReset;

		base.OnStop();
	}

	/// <summary>
	/// Stage order matters: PrepareCombat subscribes the GameState_Level_In delegates, so it has to
	/// run before that state is activated at the end.
	/// </summary>
	protected override IEnumerator Setup()
	{
		m_runningTask = this;

		Game.OnStaticReset += StaticReset;

		HandleCompanion();
		// Polls once per frame until the companion callback chain clears the flag.
		while (m_waitingOnCompanion)  { yield return null; }

		//Dev Skip
		bool skipCombat = false;

		if (skipCombat == false)
		{
			yield return StartCoroutine(PreCombat());
			PrepareCombat();
			yield return StartCoroutine(PrepareCombatObjectives());

			Artifact.Data artifactData = Player.Instance.InventoryData.Artifact;

			// The ArtifactExhausted voice plays only when an equipped artifact card has zero
			// quantity left.
			if (artifactData != null && artifactData.Card != null && artifactData.Card.ArtifactQuantity == 0)
			{
				Voice.Instance.PostTrigger(Voice.Trigger.ArtifactExhausted);
			}

			yield return StartCoroutine(base.Setup());
			Game.Instance.SetActiveGameState<GameState_Level_In>();
		}
		else
		{
			Debug.LogWarning("Skipping Combat");
			EndAction(true);
		}
	}


	#region CompanionCards
	private bool m_waitingOnCompanion;
	/// <summary>
	/// Raises the flag before branching; once its callbacks run, each path ends in
	/// AddCompanionComplete or CompanionActivated, and both clear the flag.
	/// </summary>
	private void HandleCompanion()
	{
		m_waitingOnCompanion = true;

		CompanionCard companionCard = Player.Instance.CompanionCard;

		if (companionCard != null)
		{
			if (m_autoUseCompanion)
			{
				if (!DeckManager.Instance.FriendlyContainer.Cards.ContainsRef(companionCard))
				{
					CardAgent agent = Fentera.EventManager.GetAgent<CardAgent>();
					agent.Set(companionCard);
					// Listeners of the enter-combat event may change the agent's card, so the
					// callback reads agent.Get() afterwards; AutoAddCompanion treats a null result
					// as nothing to add.
					Fentera.EventManager.Trigger<Fentera.CardEventCompanionEnterCombat>(Agent.Make(agent), (a_agent) => { AutoAddCompanion(agent.Get()); });
				}
				else
				{
					HandleExistingCompanion(companionCard);
				}
			}
			else
			{
				HandleExistingCompanion(companionCard);
			}
		}
		else
		{
			AddCompanionComplete();
		}
	}

	/// <summary>
	/// Reached when auto-use is off or the companion already sits in the friendly container; only a
	/// companion in that container raises the event.
	/// </summary>
	private void HandleExistingCompanion(CompanionCard a_card)
	{
		if (DeckManager.Instance.FriendlyContainer.Cards.ContainsRef(a_card))
		{
			CardAgent agent = Fentera.EventManager.GetAgent<CardAgent>();
			agent.Set(a_card);
			Fentera.EventManager.Trigger<Fentera.CardEventCompanionEnterCombat>(Agent.Make(agent), (a_agent) => { ReturnCompanion(agent.Get()); });
		}
		else
		{
			AddCompanionComplete();
		}
	}

	private void AutoAddCompanion(Card a_compaionCard)
	{
		if (a_compaionCard != null)
		{
			Card.Activate(a_compaionCard, CardProcessor.GetOwner(ownerSystem), CompanionActivated);
		}
		else
		{
			AddCompanionComplete();
		}
	}

	/// <summary>
	/// A null card from the event means the companion is dealt from the friendly container into the
	/// companion hand, if it is still there, before completion; any remaining card completes at
	/// once.
	/// </summary>
	private void ReturnCompanion(Card a_companionCard)
	{
		if (a_companionCard == null)
		{
			CompanionCard companionCard = Player.Instance.CompanionCard;

			if (companionCard != null && DeckManager.Instance.FriendlyContainer.Cards.ContainsRef(companionCard))
			{
				Card.Deal(companionCard, DeckManager.Instance.PlayerCompanionHand.Container, (a, b) => { AddCompanionComplete(); });
			}
			else
			{
				AddCompanionComplete();
			}
		}
		else
		{
			AddCompanionComplete();
		}
	}

	private void AddCompanionComplete()
	{
		m_waitingOnCompanion = false;
	}

	/// <summary>
	/// The activated card is ignored; only the callback's arrival matters.
	/// </summary>
	private void CompanionActivated(Card a_card)
	{
		m_waitingOnCompanion = false;
	}
	#endregion

	#region PreCombat
	private bool m_waitingOnPreCombat;
	/// <summary>
	/// Raises CardEventPreCombat and then, from its callback, SimpleEventPreCombat; the coroutine
	/// polls until the second callback clears the flag.
	/// </summary>
	private IEnumerator PreCombat()
	{
		m_waitingOnPreCombat = true;

		PreCombat1();

		while (m_waitingOnPreCombat) { yield return null; }
	}

	private void PreCombat1()
	{
		Fentera.EventManager.Trigger<Fentera.CardEventPreCombat>((a_agent) => { PreCombat2(); });
	}

	private void PreCombat2()
	{
		Fentera.EventManager.Trigger<Fentera.SimpleEventPreCombat>((a_agent) => { PreCombatComplete(); });
	}

	private void PreCombatComplete()
	{
		m_waitingOnPreCombat = false;
	}
	#endregion

	/// <summary>
	/// Removes every static subscription so the game states and the card table stop calling into a
	/// disposed task.
	/// </summary>
	public override void Dispose()
	{
		ClearAllEvents();

		base.Dispose();
	}


	#region Combat
	private void PrepareCombat()
	{
		// set up data for the GameStates
		m_combatData = new CombatEncounter.Data();
		GameState_Level_In.TargetScene = TargetScene;

		foreach (CombatObjective curObjective in m_objectives)
		{
			// Assigned on every iteration; with no objectives the combat data keeps its default
			// requirement.
			m_combatData.ObjectiveRequirement = m_objectiveRequirement;
			m_combatData.Objectives.Add(curObjective);
			curObjective.UpdateBBFields(blackboard, nestedBlackboards);
		}
        // Caps the spawner cards before they are copied into the combat data below.
        ValidateSpawnerCards();

		foreach (SpawnerCard curSpawnerCard in Encounter.CombatSpawnerCards)
		{
			m_combatData.SpawnerCards.Add(curSpawnerCard);
		}

		m_combatData.Duration = m_duration;
		m_combatData.ShowTutorialHints = m_showTutorialHints;
		Encounter.Instance.IsStairCombatEncounter = m_isStairCombatEncounter;
		m_combatData.TutorialUIDialoguePrefab = m_tutorialUIDialoguePrefab;
		m_combatData.SuppressCompanionVoice = m_suppressCompanionVoice;

		m_combatData.TimerText = m_timerText;
		m_combatData.StringLibrary = StringLibrary;

		// push card agents to the out of action container
		DeckManager deckManager = DeckManager.Instance;

		CardContainer companionContainer = deckManager.PlayerCompanionHand.Container;

		// The loop ends only when Deal has emptied the companion hand into the out-of-action
		// container; OnLevelOutTransitionComplete moves the cards back.
		while (companionContainer.Cards.Count > 0)
		{
			Card.Deal(companionContainer, deckManager.PlayerOutOfActionContainer);
		}

		// Each of these handlers unsubscribes itself when first called; ClearAllEvents removes any
		// that never ran.
		GameState_Level_In.GetEnvironmentState += GetEnvironmentState;
		GameState_Level_In.GetEnvironmentStateRandom += GetEnvironmentStateRandom;
		GameState_Level_In.GetEnvironmentFaction += GetEnvironmentFaction;
		GameState_Level_In.GetQuestPrefab += GetQuestPrefab;
		GameState_Level_In.InitLevel += InitLevel;
		GameState_Level_In.OnStartupComplete += OnLevelInStartUpComplete;
	}

    /// <summary>
    /// Keeps at most four spawner cards per team, scanning from the end of the list. For the player
    /// team it discards the last card that is not a companion; for enemies, the last whose AI is
    /// not a boss. Example: player cards [companion, A, B, C, D] hold 5 entries, so D is discarded
    /// and 4 remain. Cards on other teams are not counted.
    /// </summary>
    private void ValidateSpawnerCards()
    {
        List<SpawnerCard> playerCards = new List<SpawnerCard>();
        List<SpawnerCard> enemyCards = new List<SpawnerCard>();

        foreach (SpawnerCard curSpawnerCard in Encounter.CombatSpawnerCards)
        {
            if (curSpawnerCard.Team == TeamType.Player)
            {
                    playerCards.Add(curSpawnerCard);
            }
            else if (curSpawnerCard.Team == TeamType.Enemy)
            {
                enemyCards.Add(curSpawnerCard);
            }
        }

        while (playerCards.Count > 4)
        {
            bool playerCardRemoved = false;

            for (int i = playerCards.Count - 1; i >= 0; i--)
            {
                SpawnerCard curPlayerCard = playerCards[i];

                if (!(curPlayerCard is CompanionCard))
                {
                    Card.Discard(curPlayerCard);
                    playerCards.RemoveAt(i);
                    playerCardRemoved = true;
                    break;
                }
            }

            // When only companions (or bosses, below) remain, the first entry is dropped from the
            // local count without a discard, so the loop still ends.
            if (!playerCardRemoved)
            {
                playerCards.RemoveAt(0);
            }
        }

        while (enemyCards.Count > 4)
        {
            bool enemyCardRemoved = false;

            for (int i = enemyCards.Count - 1; i >= 0; i--)
            {
                SpawnerCard curEnemyCard = enemyCards[i];

                if (!curEnemyCard.PrimaryAIRef.Boss)
                {
                    Card.Discard(curEnemyCard);
                    enemyCards.RemoveAt(i);
                    enemyCardRemoved = true;
                    break;
                }
            }

            if (!enemyCardRemoved)
            {
                enemyCards.RemoveAt(0);
            }
        }
    }

	/// <summary>
	/// Removing a delegate that is not subscribed does nothing, so this can run both from
	/// PostCombatComplete and from Dispose. The card table manager is checked first because it may
	/// not exist.
	/// </summary>
	private void ClearAllEvents()
	{
		GameState_Level_In.GetEnvironmentState -= GetEnvironmentState;
		GameState_Level_In.GetEnvironmentStateRandom -= GetEnvironmentStateRandom;
		GameState_Level_In.GetEnvironmentFaction -= GetEnvironmentFaction;
		GameState_Level_In.GetQuestPrefab -= GetQuestPrefab;
		GameState_Level_In.InitLevel -= InitLevel;
		GameState_Level_In.OnStartupComplete -= OnLevelInStartUpComplete;
		GameState_Level_Out.OnCleanup -= OnCleanup;
		GameState_Level_Out.OnComplete -= OnLevelOutTransitionComplete;

		if (CardTableManager.Instance)
		{
			CardTableManager cardTableManager = CardTableManager.Instance;
			cardTableManager.OnReturnToMap -= DoOnReturnToMap;
		}
	}

	/// <summary>
	/// Starts the preparation chain at index 0 and polls; with no objectives the flag is cleared
	/// before the first check, so no frame is waited.
	/// </summary>
	private IEnumerator PrepareCombatObjectives()
	{
		m_preparingCombatObjectives = true;

		PrepareCombatObjectives(0);

		while (m_preparingCombatObjectives) { yield return null; }
	}

	private bool m_preparingCombatObjectives;
	/// <summary>
	/// Each objective's Prepare callback prepares the next one. Example: with two objectives, 0
	/// leads to 1, and index 2 equals Count, which clears the flag.
	/// </summary>
	private void PrepareCombatObjectives(int a_objectiveIndex)
	{
		if (a_objectiveIndex < m_objectives.Count)
		{
			CombatObjective curCombatObjective = m_objectives[a_objectiveIndex];
			curCombatObjective.Prepare(() => { PrepareCombatObjectives(a_objectiveIndex + 1); });
		}
		else
		{
			m_preparingCombatObjectives = false;
		}
	}


	// Level In Delegates
	private EnvironmentStateType GetEnvironmentState()
	{
		GameState_Level_In.GetEnvironmentState -= GetEnvironmentState;

		if (SceneSet)
		{
			if (m_environmentStateType.value == EnvironmentStateType.Random)
			{
				return m_randomlyChosenEnvironmentStateType;
			}
			else
			{
				return m_environmentStateType;
			}
		}
		else
		{
			return m_environmentStateType;
		}
	}

	private bool GetEnvironmentStateRandom()
	{
		GameState_Level_In.GetEnvironmentStateRandom -= GetEnvironmentStateRandom;

		return m_environmentStateRandom;
	}

	private EnvironmentStateFaction GetEnvironmentFaction()
	{
		GameState_Level_In.GetEnvironmentFaction -= GetEnvironmentFaction;

		return m_environmentStateFaction;
	}

	private LevelProp GetQuestPrefab()
	{
		GameState_Level_In.GetQuestPrefab -= GetQuestPrefab;

		// Returns null when no prefab link is set.
		if (m_questPrefab == null || m_questPrefab.value == null)
		{
			return null;
		}
		else
		{
			return m_questPrefab.value.Resolve<LevelProp>();
		}
	}

	/// <summary>
	/// Creates the descriptor and hands it the prepared combat data. After instantiation,
	/// OnCombatEncounterInstantiated builds the level pool and then calls the level state's
	/// callback. The outcome handlers subscribed here lead to ExitCombat.
	/// </summary>
	private void InitLevel(Action a_callback)
	{
		CombatEncounterDescriptor.Create();
		CombatEncounterDescriptor.Instance.CombatEncounterData = m_combatData;
		CombatEncounterDescriptor.Instance.InstantiateCombatEncounter(() => { OnCombatEncounterInstantiated(a_callback); });

		CombatEncounter.OnComplete += OnCombatComplete;
		CombatEncounter.OnFailed += OnCombatFailed;
		GameState_Level_In.InitLevel -= InitLevel;
	}

	private void OnCombatEncounterInstantiated(Action a_callback)
	{
		// Creates a "Level Pool" GameObject when no instance exists yet, so CacheAndBuild always
		// has a pool.
		if (LevelPool.Instance == null)
		{
			var levelPoolGO = new GameObject("Level Pool");
			levelPoolGO.AddComponent<LevelPool>();
		}

		StartCoroutine(LevelPool.Instance.CacheAndBuild(a_callback));

	}

	/// <summary>
	/// Stats are initialised and attached before Begin, so they are in place from the encounter's
	/// start.
	/// </summary>
	private void OnLevelInStartUpComplete()
	{
		GameState_Level_In.OnStartupComplete -= OnLevelInStartUpComplete;

		CombatStats.Instance.Init();
		CombatStats.Instance.Attach();
		EquipmentStats.Instance.Attach();

		CombatEncounter.Instance.Begin();
	}

	// Level Out Handlers
	private void OnCombatComplete(CombatEncounter a_combatEncounter)
	{
		m_successVar.value = true;

		ExitCombat(a_combatEncounter);
	}

	private void OnCombatFailed(CombatEncounter a_combatEncounter)
	{
		m_successVar.value = false;

		ExitCombat(a_combatEncounter);
	}

	/// <summary>
	/// Shared by both outcomes after m_successVar is set. It notifies the objectives, detaches the
	/// equipment stats, records the elapsed time and swaps the encounter handlers for the level-out
	/// and return-to-map handlers. The swap happens before Level_Out is activated, so the state
	/// finds them.
	/// </summary>
	private void ExitCombat(CombatEncounter a_combatEncounter)
	{
		foreach (CombatObjective curCombatObjective in m_objectives)
		{
			curCombatObjective.OnExitCombat();
		}

		EquipmentStats.Instance.Detatch();

		m_timeElapsed.value = a_combatEncounter.TimeElapsed;

		CombatEncounter.OnComplete -= OnCombatComplete;
		CombatEncounter.OnFailed -= OnCombatFailed;
		GameState_Level_Out.OnCleanup += OnCleanup;
		GameState_Level_Out.OnComplete += OnLevelOutTransitionComplete;

		CardTableManager cardTableManager = CardTableManager.Instance;
		cardTableManager.OnReturnToMap += DoOnReturnToMap;

		Debug.Log("CombatTask->ExitCombat() - Game.Instance.SetActiveGameState<GameState_Level_Out>();");
		Game.Instance.SetActiveGameState<GameState_Level_Out>();
	}

	private IEnumerator OnCleanup(ITransition a_transition)
	{
		GameState_Level_Out.OnCleanup -= OnCleanup;

		Player.Instance.CacheAbilityUse();

		PlayerController playerController = PlayerController.Instance;

		if (playerController && playerController.Combat)
		{
			playerController.Combat.ResetAttack(true, true);
		}

		CombatEncounter.CompleteContext encounterCompleteContext = CombatEncounter.Instance.EncounterCompleteContext;

		// Waits one frame after the completion context has been read.
		yield return null;

		CombatEffect.CanProcess = false;

		float delay = 0f;

		// A success that ended in the camera view gets a camera on the final object; otherwise a
		// dead player gets one; any other case plays no camera.
		if (encounterCompleteContext != null && encounterCompleteContext.Success && encounterCompleteContext.IsInCameraFrustum)
		{
			yield return StartCoroutine(WatchFinalObjectDestruction(a_transition, encounterCompleteContext));
		}
		else if (encounterCompleteContext != null && playerController && Player.Instance.Health.Get() <= 0f)
		{
			// Reached when the encounter did not end in a shown success but the player is dead;
			// the player's own object becomes the camera target. Needs both the context and the
			// player controller.
			encounterCompleteContext.FinalObject = playerController.gameObject;
			yield return StartCoroutine(WatchFinalObjectDestruction(a_transition, encounterCompleteContext));
		}
		else if (Player.Instance.Forfeit)
		{
			delay = 0;
		}
		else if (m_objectives.Any(c => c is CombatObjectiveExitTrigger))
		{
			delay = 0;
		}
		else
		{
			delay = 0;
		}

		// A missing completion context also counts as success for the voice trigger.
		if (encounterCompleteContext == null || encounterCompleteContext.Success)
		{
			if (Voice.Instance != null)
			{
				Voice.Instance.PostTrigger(Voice.Trigger.CombatSuccess);
			}
		}
		else
		{
			if (Voice.Instance != null)
			{
				Voice.Instance.PostTrigger(Voice.Trigger.CombatFailure);
			}
		}

		// Waits only for a positive delay; every branch above sets zero.
		if (delay > 0)
		{
			yield return new WaitForSeconds(delay);
		}

		// Dev runs go straight to Level_Play and skip the caravan change, the level out and hiding
		// the HUD.
		if (Game.IsDevRun)
		{
			Game.Instance.SetActiveGameState<GameState_Level_Play>();

			yield break;
		}

		if (m_changeCaravanEnvironmentPostCombat.value)
		{
			if (m_chooseSpecificCaravanEnvironment.value)
			{
				CaravanEnvironmentStateManager.SetPendingState(m_postCombatCaravanEnvironment);
			}
			else
			{
				CaravanEnvironmentStateManager.NextEnvironmentState();
			}
		}

		yield return StartCoroutine(CombatEncounter.Instance.LevelOut());

		// hide the hud here
		if (UI2D.Instance.CombatHUD.IsShowing)
		{
			UI2D.Instance.CombatHUD.Hide();
		}
	}

	/// <summary>
	/// Detaches itself, returns every out-of-action card to the companion hand one Deal at a time,
	/// then processes stats.
	/// </summary>
	private void OnLevelOutTransitionComplete(PlayerDeathType a_deathType)
	{
		GameState_Level_Out.OnComplete -= OnLevelOutTransitionComplete;

		// cycle the card agents back to the companion hand
		DeckManager deckManager = DeckManager.Instance;

		while (deckManager.PlayerOutOfActionContainer.Cards.Count > 0)
		{
			Card.Deal(deckManager.PlayerOutOfActionContainer, deckManager.PlayerCompanionHand.Container);
		}
		StartCoroutine(ProcessCombatStats(a_deathType));
	}

	/// <summary>
	/// Adds combat stats to the equipped cards and plays the rewards of each unlockable card in
	/// turn. A single 2-second wait comes before the first reward only. Example: three cards, the
	/// second and third unlockable, gives a wait, reward two, reward three.
	/// </summary>
	private IEnumerator ProcessCombatStats(PlayerDeathType a_deathType)
	{
		EquipmentStats equipmentStats = EquipmentStats.Instance;
		IEnumerable<EquipmentCard> equippedCards = Player.Instance.InventoryData.EquippedCards;

		equipmentStats.AddCombatStats(equippedCards);

		bool delay = true;

		foreach (EquipmentCard curEquipmentCard in equippedCards)
		{
			if (equipmentStats.CanUnlock(curEquipmentCard))
			{
				if (delay)
				{
					yield return new WaitForSeconds(2);
					delay = false;
				}

				yield return StartCoroutine(equipmentStats.WinRewards(curEquipmentCard));
			}
		}

		// Raises the combat-complete event last; its callback picks the next game state.
		Fentera.EventManager.Trigger<Fentera.CardEventOnCombatComplete>((a_agent) => { OnCombatCompleteEventFinished(a_deathType); });
	}

	private void OnCombatCompleteEventFinished(PlayerDeathType a_deathType)
	{
		// PlayerDeathType.NONE returns to the map; any other death type kills the player, stops
		// the encounter behaviour and enters the post state.
		if (a_deathType == PlayerDeathType.NONE)
		{
			Game.Instance.SetActiveGameState<GameState_Map>();
		}
		else
		{
			Player.Instance.Die(a_deathType);
			Encounter.Instance.StopBehaviour();
			Game.Instance.SetActiveGameState<GameState_Post>();
		}
	}

	/// <summary>
	/// Starts the coroutine because the card-table event expects a plain method; this stays
	/// subscribed until ClearAllEvents.
	/// </summary>
	private void DoOnReturnToMap()
	{
		StartCoroutine(OnReturnToMap());
	}
	private IEnumerator OnReturnToMap()
	{
		// The camera transition finishes before the post-combat events start.
		yield return StartCoroutine(TransitionCameraOut());

		PostCombat1();
	}

	/// <summary>
	/// Chain: CardEventPostCombat, then SimpleEventPostCombat, then the saved stats added to
	/// ChallengeStats, then SimpleEventPostCombatStats, then completion.
	/// </summary>
	private void PostCombat1()
	{
		Fentera.EventManager.Trigger<Fentera.CardEventPostCombat>((a_agent) => { PostCombat2(); });
	}

	private void PostCombat2()
	{
		Fentera.EventManager.Trigger<Fentera.SimpleEventPostCombat>((a_agent) => { PostCombat3(); });
	}

	private void PostCombat3()
	{
		ChallengeStats.Instance.AddCombatStats(CombatStats.Instance.Save());
		Fentera.EventManager.Trigger<Fentera.SimpleEventPostCombatStats>((a_agent) => { PostCombatComplete(); });
	}

	/// <summary>
	/// The handlers are cleared before EndAction(true) so nothing calls back after the task has
	/// ended.
	/// </summary>
	private void PostCombatComplete()
	{
		ClearAllEvents();

		// all done here
		EndAction(true);
	}
	#endregion

	/// <summary>
	/// Picks the camera target in stages, each overriding the last: the final object, its
	/// Targetable aim transform, the model's "hit" node when it differs from the model root, then
	/// the ragdoll impulse body highest in world Y. Example: bodies at y 0.4, 1.2 and 0.9 give the
	/// 1.2 body.
	/// </summary>
	private IEnumerator WatchFinalObjectDestruction(ITransition a_transition, CombatEncounter.CompleteContext a_encounterCompleteContext)
	{
		Transform target = a_encounterCompleteContext.FinalObject.transform;
		float? cameraDurationOverride = null;

		Targetable targetable = target.GetComponent<Targetable>();

		if (targetable != null)
		{
			target = targetable.AimTransform;
			AIController aiController = targetable.GetComponent<AIController>();

			if (aiController != null)
			{
				cameraDurationOverride = aiController.GloryCameraDurationOverride;
			}

			Model model = ModelUtils.GetModel(targetable);

			if (model != null)
			{
				Transform hitNode = model.FindAttachNode("hit");

				if (hitNode != model.transform)
				{
					target = hitNode;
				}

				Ragdoll ragdoll = model.GetComponentInChildren<Ragdoll>();

				if (ragdoll != null && ragdoll.SceneParent != null)
				{
					RagdollDefinition ragdollDef = ragdoll.SceneParent.GetComponent<RagdollDefinition>();

					if (ragdollDef != null)
					{
						Transform[] impulseBodies = ragdollDef.ImpulseBodies;
						Transform highestBody = null;
						float highestBodyY = float.MinValue;

						for (int i = 0; i < impulseBodies.Length; ++i)
						{
							Transform curBody = impulseBodies[i];
							float curBodyY = curBody.position.y;

							if (highestBody == null || curBodyY > highestBodyY)
							{
								highestBody = curBody;
								highestBodyY = curBodyY;
							}
						}

						if (highestBody != null)
						{
							target = highestBody;
						}
					}
				}
			}
		}

		GloryCamera gloryCameraPrefab = null;

		// The prefab is chosen by the final object's components: the player controller first, then
		// the portal, and any other object counts as an enemy.
		if (a_encounterCompleteContext.FinalObject.GetComponent<PlayerController>() != null)  // selector : Player
		{
			gloryCameraPrefab = LevelManager.Instance.GloryCameraPrefab;
		}
		else if (a_encounterCompleteContext.FinalObject.GetComponent<Portal>() != null)   // selector : Portal
		{
			gloryCameraPrefab = LevelManager.Instance.PortalCameraPrefab;
		}
		else   // selector : enemies
		{
			gloryCameraPrefab = LevelManager.Instance.DeathCameraPrefab;
		}

		if (gloryCameraPrefab != null)
		{
			GloryCamera gloryCamera = UnityEngine.Object.Instantiate(gloryCameraPrefab);
			StartCoroutine(gloryCamera.Play(target, cameraDurationOverride));

			// The camera plays in parallel while this waits LastDuration minus 8.5 real seconds,
			// clamped at zero. Example: 10 gives 1.5 seconds and 6 gives no wait.
			yield return StartCoroutine(WaitForRealSeconds(Mathf.Max(0f, gloryCamera.LastDuration - 8.5f)));
		}
	}

	/// <summary>
	/// Uses realtimeSinceStartup, so the wait runs at normal speed even when Time.timeScale slows
	/// or stops game time.
	/// </summary>
	private IEnumerator WaitForRealSeconds(float a_time)
	{
		float start = Time.realtimeSinceStartup;

		while (Time.realtimeSinceStartup < (start + a_time))
		{
			yield return null;
		}
	}

	/// <summary>
	/// Adds a message for a quest prefab holding EffectControllers (inactive children included),
	/// for a missing scene and scene set, and for the Corrupted faction, each tagged with node ID
	/// and name.
	/// </summary>
	public override string Validate()
	{
		string output = base.Validate();

		if (m_questPrefab != null && m_questPrefab.value != null && !m_questPrefab.value.IsNull)
		{
			var questPropPath = m_questPrefab.value.Resolve<LevelProp>();
			EffectController[] effectControllers = questPropPath.GetComponentsInChildren<EffectController>(true);

			if (effectControllers.Length > 0)
			{
				output += " Node " + this.node.ID + ": '" + this.name + "' -> CombatTask.m_questPrefab (" + questPropPath +
					") contains EffectControllers! Replace SFX with AmbientController and remove ParticleEffectController.'";
			}
		}

		if (Scene == null && SceneSet == null)
		{
			output += " Node " + this.node.ID + ": '" + this.name + "' -> CombatTask needs either m_scene or m_sceneSet, both are null!'";
		}

		if (m_environmentStateFaction != null && m_environmentStateFaction.value == EnvironmentStateFaction.Corrupted)
		{
			output += " Node " + this.node.ID + ": '" + this.name + "' -> CombatTask has environment faction set to Corrupted!'";
		}
		return output;
	}

	/// <summary>
	/// Yields only Keyword.Combat.
	/// </summary>
	public IEnumerable<Keyword> Keywords
	{
		get
		{
			yield return Keyword.Combat;
		}
	}

	/// <summary>
	/// Yields the non-null objectives lazily in list order, so later edits to m_objectives show up
	/// during enumeration.
	/// </summary>
	public IEnumerable<ICardHolder> GetCardHolders()
	{
		for (int i = 0; i < m_objectives.Count; ++i)
		{
			CombatObjective objective = m_objectives[i];
			if (objective != null)
			{
				yield return objective;
			}
		}
	}
}
