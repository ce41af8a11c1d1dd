/*
 * Base class for a trial outcome asset. It holds an id and guid for the asset system, a NodeCanvas
 * Blackboard with card-trait fields, and a link to an Encounter prefab that runs in two phases.
 * Init instantiates the encounter, runs its behaviour as setup and destroys it before calling
 * back. Resolve loads the prefab and attaches a new encounter to the encounter panel. When that
 * encounter ends, it detaches it, blocks map selection and discards the displayed deck, then
 * passes this outcome to the callback. Typed subclasses add an Input value.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Fentera.Annotations;
using Fentera.Data;
using NodeCanvas.Framework;

public abstract class TrialOutcome : MonoBehaviour, IAsset, ISerializationCallbackReceiver, IKeywordOwner
{
	[SerializeField]
	public enum OutcomeType
	{
		Success,
		Failure,
	}

	[SerializeField]
	private	string				m_id;
	[SerializeField, HideInInspector]
	private	string				m_assetGuid;
	[SerializeField, HideInInspector, AssetBundleLink(typeof(Encounter), "encounters", true)]
	private string				m_encounterPrefab;

	[SerializeField]
	private	Blackboard			m_blackboard;

	[SerializeField, HideInInspector]
	private	OutcomeType			m_type;

	[SerializeField, HideInInspector]
	private	Card.CardTrait			m_cardTrait;

	[SerializeField]
	private	bool				m_assetVisible;

	private	Encounter.PrefabLoad m_encounterPrefabLoad		= new Encounter.PrefabLoad();

	// Cached At Runtime
	public enum PhaseType
	{
		Init,
		Resolve,
	}

	private	PhaseType			m_phase;

	/// <summary>
	/// TrialOutcome&lt;T&gt; supplies this as typeof(T).
	/// </summary>
	public abstract Type InputType { get; }

	public PhaseType Phase
	{
		get
		{
			return m_phase;
		}
	}

	public Blackboard Blackboard
	{
		get
		{
			return m_blackboard;
		}
	}

	public Encounter EncounterPrefab
	{
		get
		{
			// Resolved on each read through the shared m_encounterPrefabLoad state, which
			// ExecuteEncounter fills before it instantiates.
			return Encounter.ResolveEncounterPrefab(m_encounterPrefab, m_encounterPrefabLoad, this);
		}
	}

	public OutcomeType Type
	{
		get
		{
			return m_type;
		}
	}

	public Card.CardTrait CardTrait
	{
		get
		{
			return m_cardTrait;
		}
	}

	public void UpdateBBFields()
	{
		BBParameter.SetBBFields(this, m_blackboard);
		UpdateTraitBBFields();
	}

	public void UpdateTraitBBFields()
	{
		Card.CardTrait.UpdateBBFields(CardTrait, Blackboard, gameObject);
	}

	/// <summary>
	/// Only the id and the blackboard are saved. Load restores just the blackboard and does not
	/// compare a_data.Id with this asset's id.
	/// </summary>
	public TrialOutcomeData Save()
	{
		TrialOutcomeData data = new TrialOutcomeData();
		data.Id = AssetId;
		data.BlackboardData = Blackboard.Save();
		return data;
	}

	public void Load( TrialOutcomeData a_data )
	{
		Blackboard.Load( a_data.BlackboardData );
	}

	/***************************************** INIT PHASE *******************************************/

	public void Init( TrialCard a_trialCard, Action a_callback )
	{
		m_phase = PhaseType.Init;

		// Both phases hand the encounter this outcome's Blackboard. Unlike Resolve, Init starts no
		// prefab load first.
		Encounter encounter = Instantiate( EncounterPrefab );
		encounter.blackboard = Blackboard;

		encounter.StartBehaviour( encounter, a_trialCard, () => { OnInitComplete( encounter, a_callback ); } );
	}

	private void OnInitComplete( Encounter a_encounter, Action a_callback )
	{
		// Turn Off the Encounter...It was just for setup.
		Destroy( a_encounter.gameObject );

		if( a_callback != null )
		{
			a_callback();
		}
	}

	/***************************************** RESOLVE PHASE ****************************************/

	public void Resolve( TrialCard a_trialCard, Action<TrialOutcome> a_callback )
	{
		m_phase = PhaseType.Resolve;
		
		StartCoroutine( ExecuteEncounter( a_trialCard, a_callback ) );
	}

	private IEnumerator ExecuteEncounter( TrialCard a_trialCard, Action<TrialOutcome> a_callback )
	{
		// The load must finish before EncounterPrefab is read, because that property resolves
		// through the same PrefabLoad object.
		Encounter.StartPrefabLoad( m_encounterPrefab, m_encounterPrefabLoad );

		yield return StartCoroutine( Encounter.WaitForPrefabLoad( m_encounterPrefabLoad ) );

		// Setup overlay to setup with correct params.
		// Start behaviour.
		Encounter encounter = Instantiate( EncounterPrefab );
		encounter.blackboard = Blackboard;

		CardTableManager.Instance.EncounterPanel.AttachEncounter( encounter );

		encounter.Begin( a_trialCard, () => { OnEncounterEnd( encounter, a_callback ); } );
	}
	
	private void OnEncounterEnd( Encounter a_encounter, Action<TrialOutcome> a_callback  )
	{
		CardTableManager.Instance.EncounterPanel.DetachEncounter( a_encounter );

		// Map selection is blocked while the deck discards, and nothing here unblocks it again.
		UISelection.BlockSelection( Map.Instance.SelectableGroup );

		DeckManager.Instance.DisplayContainer.DiscardAll( () => { OnEncounterEnd_Callback( a_callback ); } );
	}

	private void OnEncounterEnd_Callback( Action<TrialOutcome> a_callback )
	{
		if( a_callback != null )
		{
			a_callback( this );
		}
	}

	/**************************************** INTERFACE *********************************************/

	public string AssetId
	{
		get
		{
			return m_id;
		}
	}
	
	public string AssetGuid
	{
		get
		{
			return m_assetGuid;
		}
	}
	
	public void OnBeforeSerialize()
	{
	}
	
	public void OnAfterDeserialize()
	{
	}

	/// <summary>
	/// A lazy iterator that reads CardTrait afresh on each enumeration. It yields nothing when
	/// there is no trait or its Trait is null.
	/// </summary>
	public IEnumerable<Keyword> Keywords
	{
		get
		{
			Card.CardTrait cardTrait = CardTrait;
			if (cardTrait != null && cardTrait.Trait != null)
			{
				foreach (Keyword keyword in cardTrait.Trait.Keywords)
				{
					yield return keyword;
				}
			}
		}
	}
}

/// <summary>
/// Typed outcome: InputType reports T, and Input stores a value of T with no checks when it is set.
/// </summary>
public abstract class TrialOutcome<T> : TrialOutcome
{
	private	T					m_input;
	
	public override	Type InputType
	{
		get
		{
			return typeof( T );
		}
	}
	
	public T Input
	{
		get
		{
			return m_input;
		}
		set
		{
			m_input = value;
		}
	}
}

/// <summary>
/// Makes outcome links look assets up in the asset manager's TrialOutcomes library.
/// </summary>
[Serializable]
public class TrialOutcomeLink : AssetLink<TrialOutcome>
{
	public override Type Type
	{
		get
		{
			return typeof(TrialOutcome);
		}
	}

	public override IAssetQuery<TrialOutcome> AssetLibrary
	{
		get
		{
			return AssetManager.Instance.TrialOutcomes;
		}
	}
}
