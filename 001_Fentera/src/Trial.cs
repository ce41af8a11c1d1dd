/*
 * Base for a trial attached to a card. It loads an encounter prefab, runs an initial encounter
 * that sets up a success outcome and a failure outcome, later runs the trial encounter on the
 * encounter panel, and executes the outcome that matches the status given to SetStatus. Setup is a
 * chain of callbacks: the init encounter, then the success outcome, then the failure outcome, then
 * the init encounter is destroyed. Each outcome comes from a serialized link or, failing that, at
 * random from assets of the right type. Trial<T> adds a typed output that is passed to a matching
 * typed outcome.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AssetBundles;
using UnityEngine;

public abstract class Trial : MonoBehaviour, IKeywordOwner
{
	#region Data

	/// <summary>
	/// Asset-bundle name of the encounter prefab, loaded through m_encounterLoad.
	/// </summary>
	[SerializeField]
	[HideInInspector]
	[AssetBundleLink(typeof(Encounter), "encounters", true)]
	private string m_encounterPrefab = null;

	[SerializeField]
	private NodeCanvas.Framework.Blackboard m_blackboard = null;

		/// <summary>
		/// Fixed outcomes; when a link resolves to nothing, GetOutcome picks an outcome at random.
		/// </summary>
		[SerializeField]
		[HideInInspector]
		private TrialOutcomeLink m_successOutcomeLink = new TrialOutcomeLink();

		[SerializeField]
		[HideInInspector]
		private TrialOutcomeLink m_failureOutcomeLink = new TrialOutcomeLink();

	// Runtime data.

		public enum PhaseType
		{
			Init,
			Start,
			Resolve,
		}

		public enum StatusType
		{
			InProgress,
			Success,
			Failure,
		}

		/// <summary>
		/// Set by BeginInitEncounter and BeginEncounter.
		/// </summary>
		private PhaseType m_phase = PhaseType.Init;
		/// <summary>
		/// Stays InProgress until SetStatus is called; while it does, Outcome is null and
		/// ExecuteOutcome runs no outcome.
		/// </summary>
		private StatusType m_status = StatusType.InProgress;

		private Encounter.PrefabLoad m_encounterLoad = new Encounter.PrefabLoad();

		private Encounter m_initEncounter = null;
		private TrialOutcome m_successOutcome = null;
		private TrialOutcome m_failureOutcome = null;
		private ObjectiveChannel m_objectiveChannel = null;

	//--------------------------------------------------------------------

	public PhaseType Phase { get { return m_phase; } }
	public abstract Type OutcomeType { get; }
	public abstract Type OutputType { get; }
	public NodeCanvas.Framework.Blackboard Blackboard { get { return m_blackboard; } }

	public Encounter EncounterPrefab
	{
		get
		{
			return Encounter.ResolveEncounterPrefab(m_encounterPrefab, m_encounterLoad, this);
		}
	}

	public Encounter InitEncounter { get { return m_initEncounter; } }

		public ObjectiveChannel ObjectiveChannel { get { return m_objectiveChannel; } }

		public TrialOutcome Outcome
		{
			get
			{
				switch(m_status)
				{
					case StatusType.Success: return m_successOutcome;
					case StatusType.Failure: return m_failureOutcome;
				}
				return null;
			}
		}

		public IEnumerable<Card.CardTrait> CardTraits
		{
			get
			{
				// Yields up to two traits, success first, skipping any outcome not yet created.
				if(m_successOutcome != null) { yield return m_successOutcome.CardTrait; }
				if(m_failureOutcome != null) { yield return m_failureOutcome.CardTrait; }
			}
		}

	#endregion
	//--------------------------------------------------------------------

	protected Trial() {}

	//--------------------------------------------------------------------
		#region Static Logic
		public static bool IsOutcomeCompatible(Trial a_trial, TrialOutcome a_outcome)
		{
			// The outcome's runtime type must equal OutcomeType exactly, so a subclass of that
			// type does not match.
			if(a_outcome == null)
				return false;
			if(a_outcome.GetType() != a_trial.OutcomeType)
				return false;
			return true;
		}
		#endregion

	//--------------------------------------------------------------------
	#region Unity API

	private void Start()
	{
		// Start and Load both build the objective channel, and each call replaces it with a new
		// one.
		InitObjective();
	}

	#endregion
	//--------------------------------------------------------------------
	#region Serialization

	public Fentera.Data.TrialData Save()
	{
		Fentera.Data.TrialData data = new Fentera.Data.TrialData();
		// A missing outcome is saved as null, so Load restores it as missing.
		data.SuccessOutcomeData = (m_successOutcome == null) ? null : m_successOutcome.Save();
		data.FailureOutcomeData = (m_failureOutcome == null) ? null : m_failureOutcome.Save();
		return data;
	}

	public void Load(Fentera.Data.TrialData a_trialData)
	{
		m_successOutcome = LoadTrialOutcome(a_trialData.SuccessOutcomeData);
		m_failureOutcome = LoadTrialOutcome(a_trialData.FailureOutcomeData);
		InitObjective();
	}

	private TrialOutcome LoadTrialOutcome(Fentera.Data.TrialOutcomeData a_data)
	{
		if(a_data == null)
			return null;

		// The saved Id selects the asset; a clone is made under this transform and then given its
		// saved state.
		TrialOutcome assetOutcome = AssetManager.Instance.TrialOutcomes.GetById(a_data.Id);
		TrialOutcome outcome = ObjectUtils.Instantiate(assetOutcome, this.transform, true);
		outcome.Load(a_data);
		return outcome;
	}

	#endregion
	//--------------------------------------------------------------------
	#region Logic

	public void UpdateBBFields()
	{
		NodeCanvas.Framework.BBParameter.SetBBFields(this, m_blackboard);
	}

	public void UpdateTraitBBFields()
	{
		if(m_successOutcome != null) { m_successOutcome.UpdateTraitBBFields(); }
		if(m_failureOutcome != null) { m_failureOutcome.UpdateTraitBBFields(); }
	}

	public void SetStatus(StatusType a_status)
	{
		m_status = a_status;
	}

	public void StartEncounterLoad()
	{
		Encounter.StartPrefabLoad(m_encounterPrefab, m_encounterLoad);
	}

	public IEnumerator WaitForEncounterLoad()
	{
		// Runs the wait as a coroutine on this component, so it follows Unity's coroutine rules
		// for this GameObject.
		yield return StartCoroutine(Encounter.WaitForPrefabLoad(m_encounterLoad));
	}

	public void BeginInitEncounter(TrialCard a_card)
	{
		m_phase = PhaseType.Init;
		Encounter encouterResource = this.EncounterPrefab;
		// Without an encounter prefab, the chain goes straight to outcome setup with no encounter
		// to destroy later.
		if(encouterResource != null)
		{
			m_initEncounter = GameObject.Instantiate<Encounter>(this.EncounterPrefab);
			// The init encounter shares this trial's blackboard, and its end starts the outcome
			// chain.
			this.InitEncounter.blackboard = this.Blackboard;
			this.InitEncounter.StartBehaviour(this.InitEncounter, a_card, delegate
			{
				OnEndInitEncounter(a_card, this.InitEncounter);
			});
		}
		else
		{
			OnEndInitEncounter(a_card, null);
		}
	}

	private void OnEndInitEncounter(TrialCard a_card, Encounter a_encounter)
	{
		InitSuccessOutcome(a_card, a_encounter);
	}

		private void InitSuccessOutcome(TrialCard a_card, Encounter a_encounter)
		{
			// The success outcome is set up first; its callback starts the failure outcome, whose
			// callback finishes setup.
			m_successOutcome = InitOutcome(a_card, m_successOutcomeLink, TrialOutcome.OutcomeType.Success, delegate
			{
				InitFailOutcome(a_card, a_encounter);
			});
		}

		private void InitFailOutcome(TrialCard a_card, Encounter a_encounter)
		{
			m_failureOutcome = InitOutcome(a_card, m_failureOutcomeLink, TrialOutcome.OutcomeType.Failure, delegate
			{
				OnInitComplete(a_encounter);
			});
		}

		private TrialOutcome InitOutcome(TrialCard a_card, TrialOutcomeLink a_outcomeLink, TrialOutcome.OutcomeType a_outcomeType, Action a_callback)
		{
			TrialOutcome outcome = null;
			TrialOutcome outcomeAsset = GetOutcome(a_outcomeLink, a_outcomeType);
			if(outcomeAsset != null)
			{
				// The clone is passed the callback through Init.
				outcome = ObjectUtils.Instantiate(outcomeAsset, this.transform, true);
				outcome.Init(a_card, a_callback);
			}
			else if(a_callback != null)
			{
				// When no asset is found, the callback is called here directly, so the chain still
				// moves on.
				a_callback();
			}
			return outcome;
		}

		private void OnInitComplete(Encounter a_encounter)
		{
			if(a_encounter != null)
			{
				// The init encounter is destroyed only after both outcomes have been handled.
				GameObject.Destroy(a_encounter.gameObject);
			}
		}

	public void BeginEncounter(TrialCard a_card, PhaseType a_phase, Action a_callback)
	{
		m_phase = a_phase;
		Encounter encouterResource = this.EncounterPrefab;
		if(encouterResource != null)
		{
			Encounter encounter = GameObject.Instantiate<Encounter>(encouterResource);
			encounter.blackboard = this.Blackboard;

			// Unlike the init encounter, this one is attached to the encounter panel and is
			// detached again in OnEncounterEnd.
			CardTableManager.Instance.EncounterPanel.AttachEncounter(encounter);

			encounter.Begin(a_card, delegate
			{
				OnEncounterEnd(encounter, a_callback);
			});
		}
		else
		{
			OnEncounterEnd(null, a_callback);
		}
	}

	private void OnEncounterEnd(Encounter a_encounter, Action a_callback)
	{
		if(a_encounter != null)
		{
			CardTableManager.Instance.EncounterPanel.DetachEncounter(a_encounter);
		}
		// Map selection is blocked, and everything in the display container is discarded before
		// a_callback runs.
		UISelection.BlockSelection(Map.Instance.SelectableGroup);
		DeckManager.Instance.DisplayContainer.DiscardAll(a_callback);
	}

	public void ExecuteOutcome(TrialCard a_trialCard, Action<TrialOutcome> a_callback)
	{
			TrialOutcome outcome = this.Outcome;
			// No outcome runs while the status is InProgress. On success, the card's score value
			// is added before the outcome resolves.
			if(outcome)
			{
				if(outcome.Type == TrialOutcome.OutcomeType.Success)
				{
					Player.Instance.AddScore(ScoreCategoryEnum.CompletedTrialCards, a_trialCard.CardData.Id, a_trialCard.CardData.ScoreValue);
				}
				// Lets a subclass pass data into the outcome before Resolve.
				OnExecuteOutcome(outcome);

				outcome.Resolve(a_trialCard, delegate(TrialOutcome o)
				{
					OnOutcomeComplete(o, a_callback);
				});
			}
			else
			{
				OnOutcomeComplete(null, a_callback);
			}
	}

	protected virtual void OnExecuteOutcome(TrialOutcome a_outcome) {}

	private void OnOutcomeComplete(TrialOutcome a_outcome, Action<TrialOutcome> a_callback)
	{
		if(a_outcome != null)
		{
			// The resolved outcome object is destroyed before the caller is notified.
			GameObject.Destroy(a_outcome.gameObject);
		}

		if(a_callback != null)
		{
			a_callback(null);
		}
	}

	private TrialOutcome GetOutcome(TrialOutcomeLink a_prefabLink, TrialOutcome.OutcomeType a_type)
	{
		if(a_prefabLink != null)
		{
			// A link that resolves takes priority over a random pick.
			TrialOutcome outcome = a_prefabLink.Resolve();
			if(outcome != null)
				return outcome;
		}

		// Collects assets of the requested type whose class matches OutcomeType and picks one with
		// equal chance; for example, three matching assets give each one a one-in-three chance.
		// Returns null if no asset matches.
		List<TrialOutcome> outcomes = new List<TrialOutcome>(0);
		foreach(TrialOutcome outcome in AssetManager.Instance.TrialOutcomes.Assets)
		{
			if(outcome.Type != a_type)
				continue;
			if(!Trial.IsOutcomeCompatible(this, outcome))
				continue;
			outcomes.Add(outcome);
		}

		if(outcomes.Count == 0)
			return null;

		int random = UnityEngine.Random.Range(0, outcomes.Count);
		return outcomes[random];
	}

	private void InitObjective()
	{
		// Uses the first trait of the Card on the same GameObject; with no trait, no channel is
		// built and ObjectiveChannel is left unchanged.
		Card card = this.GetComponent<Card>();
		Card.CardTrait cardTrait = card.CardTraits.FirstOrDefault();
		if(cardTrait == null)
			return;
		Trait trait = cardTrait.Trait;

		m_objectiveChannel = new ObjectiveChannel();
		m_objectiveChannel.StringLibrary = trait.StringLibrary;

		// Fills objective 0 with the trait's description and icon, then makes it the current
		// objective.
		ObjectiveChannel.Objective objective = m_objectiveChannel.Objectives[0];
		objective.Text.Set(trait.Description, m_objectiveChannel.StringLibrary, card.Blackboard, null);
		objective.SpriteName = trait.IconSpriteName;

		m_objectiveChannel.SetIndex(0);
	}

	#endregion
	//--------------------------------------------------------------------

	public IEnumerable<Keyword> Keywords { get { yield break; } }
}

public abstract class Trial<T> : Trial
{
	#region Data
	/// <summary>
	/// The output type is the type argument.
	/// </summary>
	public override Type OutputType { get { return typeof(T); } }

	// Runtime data.
	private T m_output = default(T);
	/// <summary>
	/// Passed to a TrialOutcome&lt;T&gt; as its Input just before that outcome resolves.
	/// </summary>
	public T Output { get { return m_output; } set { m_output = value; } }

	#endregion
	//--------------------------------------------------------------------

	protected Trial() : base() {}
	
	//--------------------------------------------------------------------
	#region Logic

		protected override void OnExecuteOutcome(TrialOutcome a_outcome)
		{
			// Only outcomes of the same value type receive the output; other outcomes are left
			// unchanged.
			TrialOutcome<T> outcome = a_outcome as TrialOutcome<T>;
			if(outcome != null)
			{
				outcome.Input = this.Output;
			}
		}

	#endregion
	//--------------------------------------------------------------------
}
