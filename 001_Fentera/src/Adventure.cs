/*
 * Drives the setup of an adventure and its progress through dungeon levels. Begin returns the
 * previous adventure's recirculated cards to the stockpile refill containers, then starts a chain
 * of steps, each started from the previous step's callback, so the order is fixed and the caller's
 * callback runs only at the end. The chain runs the optional setup encounter, the deck builder,
 * the setup encounter again, deals filler and dealer cards through the deck tamperer, ends the
 * current dungeon level, builds the first adventure level and starts trial encounters. As the
 * dungeon's layout source it picks a random layout from the set at m_levelIndex, and on the last
 * level it supplies the end-encounter card. Save and Load persist the level index, the layout set
 * ids and both static card lists, storing cards by instance id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Fentera.Data;

public class Adventure : MonoBehaviour, IMapLayoutDataSource
{
	/// <summary>
	/// Asset reference resolved through m_setupEncounterLoad. When it resolves to no prefab, Setup
	/// goes straight to deck building without running a setup encounter.
	/// </summary>
	[ SerializeField ]
	[ HideInInspector ]
	[ AssetBundleLink( typeof( Encounter ), "encounters", true ) ]
	private string m_setupEncounterPrefab = null;

	/// <summary>
	/// Returned by GetTransitionCardPrefab as the transition card on the last level.
	/// </summary>
	[ SerializeField ]
	[ AssetLinkType( typeof( EncounterCard ) ) ]
	private CardLink m_endEncounterCardPrefab;

	// -----------

	[ SerializeField ]
	private int m_requiredEncounterCards;

	[ SerializeField ]
	private int m_requiredEquipmentCards;


	// ---

	[ SerializeField ]
	private List< MapLayoutSetLink > m_mapLayoutSets = new List< MapLayoutSetLink >();

	[ SerializeField ]
	[ AssetLinkType( typeof( TrialCard ) ) ]
	private List< CardLink > m_optionalTrialCards = new List< CardLink >();

	// -----------

	public enum SetupPhaseType
	{
		/// <summary>
		/// Set to DeckBuild before the setup encounter's first run, which comes before the deck
		/// builder, and to Final before its second run, which comes after it.
		/// </summary>
		DeckBuild,
		Final
	}

	// -----------

	private Encounter.PrefabLoad m_setupEncounterLoad = new Encounter.PrefabLoad();
	/// <summary>
	/// One instance serves both setup runs. Setup_FinalPhase starts its behaviour again instead of
	/// creating a new one.
	/// </summary>
	private Encounter m_setupEncounter;

	/// <summary>
	/// Exposed through SetupPhase so code outside this class can tell which of the two setup runs
	/// is active.
	/// </summary>
	private Adventure.SetupPhaseType m_setupPhase;

	/// <summary>
	/// Starts at -1 and goes up by one on each dungeon end-level event. GetMapLayoutData indexes
	/// MapLayoutSets with it, so it must be at least 0 when a layout is requested.
	/// </summary>
	private int m_levelIndex = -1;

	// -----------

	private List< CardLink > m_encounterCardPool = new List< CardLink >();
	private List< CardLink > m_equipmentCardPool = new List< CardLink >();

	// -----------

	private List< CardLink > m_dealerCards = new List< CardLink >();
	/// <summary>
	/// Dealer card clones from every Setup_DealerCards call. Each call snapshots the earlier
	/// clones, and Setup_FirstAdventureLevel destroys those that sit in a default or discard
	/// container.
	/// </summary>
	private List< Card > m_dealerCardInstances = new List< Card >();
	private List< CardLink > m_fillerCards = new List< CardLink >();

	// -----------

	public Encounter SetupEncounterPrefab
	{
		get
		{
			return Encounter.ResolveEncounterPrefab( m_setupEncounterPrefab, m_setupEncounterLoad, this );
		}
	}


	/// <summary>
	/// Static, so all Adventure instances share it. AdventureDeckBuilder.ModesComplete fills it.
	/// The next Begin moves it into CardsToRecirculate, so chosen cards are held for one adventure
	/// and discarded to stockpiles at the start of the following one.
	/// </summary>
	public static List< Card > LastChosenCards = new List< Card >();
	/// <summary>
	/// Also gets every filler card dealt in Setup_DealerCards, so filler cards are discarded to
	/// stockpiles the next time Begin runs.
	/// </summary>
	public static List< Card > CardsToRecirculate = new List< Card >();

	public int RemainingLevels
	{
		get
		{
			// Counts the current level. With 3 layout sets and m_levelIndex 2 this gives 1, which
			// GetTransitionCardPrefab treats as the last level.
			return MapLayoutSets.Count - m_levelIndex;
		}
	}

	// -----------

	public CardLink EndEncounterCardPrefabLink
	{
		get
		{
			return m_endEncounterCardPrefab;
		}
		set
		{
			m_endEncounterCardPrefab = value;
		}
	}

	public EncounterCard EndEncounterCardPrefab
	{
		get
		{
			return m_endEncounterCardPrefab.Resolve() as EncounterCard;
		}
	}

	public List< MapLayoutSetLink > MapLayoutSets
	{
		get
		{
			return m_mapLayoutSets;
		}
	}

	public List< CardLink > OptionalTrialCards
	{
		get
		{
			return m_optionalTrialCards;
		}
	}

	public Adventure.SetupPhaseType SetupPhase
	{
		get
		{
			return m_setupPhase;
		}
	}

	public List< CardLink > EncounterCardPool
	{
		get
		{
			return m_encounterCardPool;
		}
	}

	public int RequiredEncounterCards
	{
		get
		{
			return m_requiredEncounterCards;
		}
		set
		{
			m_requiredEncounterCards = value;
		}
	}


	public List< CardLink > EquipmentCardPool
	{
		get
		{
			return m_equipmentCardPool;
		}
	}

	public int RequiredEquipmentCards
	{
		get
		{
			return m_requiredEquipmentCards;
		}
		set
		{
			m_requiredEquipmentCards = value;
		}
	}

	public List< CardLink > DealerCards
	{
		get
		{
			return m_dealerCards;
		}
	}

	public List< CardLink > FillerCards
	{
		get
		{
			return m_fillerCards;
		}
	}

	private bool CanProgress
	{
		get
		{
			return ( m_levelIndex < MapLayoutSets.Count );
		}
	}

	// --- MonoBehaviour Functions ---

	private void Awake()
	{
		// Binds this component's fields to the Blackboard on the same GameObject. The setup
		// encounter is given the same blackboard.
		NodeCanvas.Framework.BBParameter.SetBBFields( this, GetComponent< NodeCanvas.Framework.Blackboard >(), null );
	}

	// --- Save ---

	public Fentera.Data.AdventureData Save()
	{
		Fentera.Data.AdventureData data = new Fentera.Data.AdventureData();
		data.LevelIndex = m_levelIndex;
		// Ids are written in list order, and Load rebuilds the links in that same order, so level
		// indices still match after a reload.
		data.MapLayoutSets = new List< string >();

		for( int i = 0; i < MapLayoutSets.Count; ++i )
			data.MapLayoutSets.Add( MapLayoutSets[ i ].Id );

		for( int i = 0; i < LastChosenCards.Count; ++i )
		{
			Card card = LastChosenCards[ i ];
			// Cards are stored by instance id, so Load can find the live card instances again.
			data.LastChosenCards.Add( card.CardData.InstanceId );
		}

		for( int i = 0; i < CardsToRecirculate.Count; ++i )
		{
			Card card = CardsToRecirculate[ i ];
			data.CardsToRecirculate.Add( card.CardData.InstanceId );
		}

		return data;
	}

	// --- Load ---

	public void Load( Fentera.Data.AdventureData a_data )
	{
		m_levelIndex = a_data.LevelIndex;
		// Replaces the list assigned in the inspector with the saved sets.
		m_mapLayoutSets = new List< MapLayoutSetLink >();

		for( int i = 0; i < a_data.MapLayoutSets.Count; ++i )
		{
			MapLayoutSetLink link = new MapLayoutSetLink();
			MapLayoutSet mapLayoutSet = link.AssetLibrary.GetById( a_data.MapLayoutSets[ i ] );
			link.Set( mapLayoutSet );

			m_mapLayoutSets.Add( link );
		}

		LastChosenCards.Clear();

		for( int i = 0; i < a_data.LastChosenCards.Count; ++i )
		{
			string id = a_data.LastChosenCards[ i ];
			Card card = Card.GetCardInstanceByInstanceId( id );

			// An id with no live card instance is dropped without notice, so the restored list can
			// be shorter than the saved one.
			if( card != null )
				LastChosenCards.Add( card );
		}

		CardsToRecirculate.Clear();

		for( int i = 0; i < a_data.CardsToRecirculate.Count; ++i )
		{
			string id = a_data.CardsToRecirculate[ i ];
			Card card = Card.GetCardInstanceByInstanceId( id );

			if( card != null )
				CardsToRecirculate.Add( card );
		}
	}

	// --- Adventure Functions ---

	public void Begin( AdventureCard a_card, System.Action a_callback )
	{
		Debug.Log( "Beginning Adventure" );

		// Recirculate cards from before
		CardBatchDeal.Data data = new CardBatchDeal.Data
		{
			Cards = new List< Card >( CardsToRecirculate ),
			GetContainer = delegate( Card c ) { return DeckManager.Instance.GetStockpileDeck( c.CardType ).RefillContainer; }
		};

		// Cards is a copy, so the reassignment of CardsToRecirculate below does not change the
		// batch being discarded.
		Card.Discard( data );


		// Copies the list, because LastChosenCards is cleared next so the deck builder can fill it
		// again.
		CardsToRecirculate = new List< Card >( LastChosenCards );
		LastChosenCards.Clear();

		StartCoroutine( Setup( a_card, a_callback ) );
	}

	private IEnumerator Setup( AdventureCard a_card, Action a_callback )
	{
		Encounter.StartPrefabLoad( m_setupEncounterPrefab, m_setupEncounterLoad );
		// Waits for the asset load to finish, because SetupEncounterPrefab resolves from the load
		// state.
		yield return StartCoroutine( Encounter.WaitForPrefabLoad( m_setupEncounterLoad ) );

		Encounter prefab = SetupEncounterPrefab;

		if( prefab != null )
		{
			m_setupEncounter = GameObject.Instantiate( SetupEncounterPrefab );
			// Shares this object's blackboard, so the encounter reads and writes the same
			// variables as the adventure.
			m_setupEncounter.blackboard = GetComponent< NodeCanvas.Framework.Blackboard >();

			m_setupPhase = SetupPhaseType.DeckBuild;

			// The completion callback moves the chain on. Deck building starts only after the
			// encounter's behaviour finishes.
			m_setupEncounter.StartBehaviour
			(
				m_setupEncounter,
				a_card,
				delegate()
				{
					Setup_DeckBuild( a_card, a_callback );
				}
			);
		}
		else
			Setup_DeckBuild( a_card, a_callback );
	}

	private void Setup_DeckBuild( AdventureCard a_card, Action a_callback )
	{
		AdventureDeckBuilder deckBuilder = UI3D.Instance.AdventureDeckBuilder;

		deckBuilder.Build
		(
			a_card,
			delegate()
			{
				Setup_FinalPhase( a_card, a_callback );
			}
		);
	}

	private void Setup_FinalPhase( AdventureCard a_card, Action a_callback )
	{
		// Set before the second run, so the encounter's behaviour sees the Final phase.
		m_setupPhase = SetupPhaseType.Final;

		// Without a setup encounter, dealer setup follows deck building directly.
		if( m_setupEncounter != null )
		{
			m_setupEncounter.StartBehaviour
			(
				m_setupEncounter,
				a_card,
				delegate()
				{
					Setup_DealerCards( a_callback );
				}
			);
		}
		else
			Setup_DealerCards( a_callback );
	}

	private void Setup_DealerCards( System.Action a_callback )
	{
		// Deal filler cards into their default containers
		List< Card > fillerCards = new List< Card >();

		for( int i = 0; i < FillerCards.Count; ++i )
		{
			Card fillerCard = FillerCards[ i ].Resolve();
			fillerCards.Add( fillerCard );
			CardsToRecirculate.Add( fillerCard );
		}

		CardBatchDeal.Data fillerData = new CardBatchDeal.Data
		{
			Cards = fillerCards,
			GetContainer = new CardBatchDeal.GetContainerDelegate( DeckManager.Instance.GetDefaultContainer )
		};

		// Filler cards go to the default container that DeckManager picks for each card.
		Card.Deal( fillerData );


		// Store a list of the old dealer cards, for deletion after the dealer has been applied
		List< Card > lastDealerCardInstances = new List< Card >( m_dealerCardInstances );


		// Tamper with the player's deck to get the right dealer cards
		DeckTamperer deckTamperer = CardTableManager.Instance.DeckTamperer;
		List< Card > changedCards = new List< Card >();

		for( int i = 0; i < DealerCards.Count; ++i )
		{
			Card dealerCard = DealerCards[ i ].Resolve();
			// A marked clone in the tamperer's changes deck is what gets tampered into the deck.
			// The resolved dealer card is only used as the source.
			Card dealerClone = Card.Create( dealerCard, deckTamperer.DeckChangesDeck, true, null );
			dealerClone.SetMark( CardManager.Instance.DealerCardMark );
			changedCards.Add( dealerClone );

			// Ensure even distribution of adventure dealer cards
			CardSortMethodEvenlyDistribute cardSortMethod = dealerClone.gameObject.AddComponent< CardSortMethodEvenlyDistribute >();
			cardSortMethod.Set( "adventure_dealer", true );

			// Added after the snapshot, so the snapshot holds only clones from earlier setups.
			m_dealerCardInstances.Add( dealerClone );
		}

		DeckTamperer.TamperData tamperData = new DeckTamperer.TamperData
		{
			Cards = changedCards,
			GetTargetContainer = new DeckTamperer.TamperData.ContainerDelegate( DeckManager.Instance.GetDefaultContainer )
		};

		// The data must be queued before Tamper runs, and Setup_Dungeon gets the snapshot only
		// once tampering is done.
		deckTamperer.EnqueueTamperData( tamperData );

		StartCoroutine
		(
			deckTamperer.Tamper
			(
				true,
				DeckTamperer.TamperType.Default,
				delegate()
				{
					Setup_Dungeon( lastDealerCardInstances, a_callback );
				}
			)
		);
	}

	private void Setup_Dungeon( List< Card > a_destroyCards, System.Action a_callback )
	{
		// Sort the encounter deck
		CardContainer encounterDeck = DeckManager.Instance.EncounterDeck;
		// Sorting happens while the dealer clones still carry their even-distribution sort
		// components. Those components are destroyed just after, so later sorts treat the clones
		// as ordinary cards.
		encounterDeck.Sort( true );

		// We don't need these here anymore, so get rid of it
		for( int i = 0; i < m_dealerCardInstances.Count; ++i )
		{
			Card dealerCard = m_dealerCardInstances[ i ];
			CardSortMethodEvenlyDistribute cardSortMethod = dealerCard.GetComponent< CardSortMethodEvenlyDistribute >();
			Destroy( cardSortMethod );
		}

		// Start the adventure
		Dungeon dungeon = Challenge.Instance.Dungeon;

		// Subscribed before EndLevel so level ends move m_levelIndex on. End_Callback removes the
		// handler.
		dungeon.OnEndLevel += OnDungeonEndLevel;

		// The callback receives the build data for the next level, which comes from this class's
		// GetMapLayoutData through IMapLayoutDataSource.
		dungeon.EndLevel
		(
			delegate( Dungeon a_dungeon, Dungeon.MapLayoutBuildData a_mapLayoutBuildData )
			{
				Setup_FirstAdventureLevel( a_dungeon, a_mapLayoutBuildData, a_destroyCards, a_callback );
			}
		);
	}

	// This function does all the work that Dungeon.BeginLevel would normally do. We don't want to use that function though
	// because it's specifically designed to work when there's no adventure system
	private void Setup_FirstAdventureLevel( Dungeon a_dungeon, Dungeon.MapLayoutBuildData a_mapLayoutBuildData, List< Card > a_destroyCards, System.Action a_callback )
	{
		DeckManager deckManager = DeckManager.Instance;


		// Delete buffer cards
		for( int i = 0; i < a_destroyCards.Count; ++i )
		{
			Card destroyCard = a_destroyCards[ i ];

			// Only old dealer clones sitting in their default container or discard deck are
			// destroyed. Clones found anywhere else are kept.
			if( destroyCard.Container == deckManager.GetDefaultContainer( destroyCard ) || destroyCard.Container == deckManager.GetDiscardDeck( destroyCard ) )
			{
				destroyCard.Container.ReleaseCard( destroyCard );
				GameObject.Destroy( destroyCard.gameObject );
			}
		}


		// Set up the layout
		if( a_mapLayoutBuildData != null )
		{
			// With no build data, no level is built and no trials start, and the caller's callback
			// runs at once.
			a_dungeon.NextLevel
			(
				a_mapLayoutBuildData,
				delegate()
				{
					Setup_StartTrials( a_callback );
				}
			);
		}
		else
			a_callback();
	}

	private void Setup_StartTrials( Action a_callback )
	{
		List<ISequencable> encounters = new List< ISequencable >();
		List< TrialCard > trialCards = Player.Instance.TrialsData.TrialCards;

		for( int i = 0; i < trialCards.Count; ++i )
		{
			// Each trial card gets a start-encounter sequencable, and Sequence runs them in list
			// order before calling back.
			var trialEncounter = new TrialCard.StartEncounterSequencable( trialCards[ i ] );
			encounters.Add( trialEncounter );
		}

		Sequence.Begin( encounters, a_callback );
	}

	private void OnDungeonEndLevel( Dungeon a_dungeon, System.Action a_callback )
	{
		NextAdventureLevel( a_callback );
	}

	private void NextAdventureLevel( System.Action a_callback )
	{
		m_levelIndex++;
		// The index is raised before the dungeon continues, so the layout it requests next comes
		// from the following set.
		a_callback();
	}

	public void End( Action a_callback )
	{
		Debug.Log( "Ending Adventure" );

		List< ISequencable > encounters = new List< ISequencable >();
		List< TrialCard > trialCards = Player.Instance.TrialsData.TrialCards;

		for( int i = 0; i < trialCards.Count; ++i )
		{
			// Unlike Setup_StartTrials, this builds the trial-encounter sequencables that run when
			// the adventure ends.
			var trialEncounter = new TrialCard.TrialEncounterSequencable( trialCards[ i ] );
			encounters.Add( trialEncounter );
		}

		Sequence.Begin( encounters, delegate() { End_Callback( a_callback ); } );
	}

	private void End_Callback( System.Action a_callback )
	{
		// The handler is removed only when a Challenge instance exists. The caller's callback runs
		// either way.
		if( Challenge.Instance != null )
			Challenge.Instance.Dungeon.OnEndLevel -= OnDungeonEndLevel;

		if ( a_callback != null )
			a_callback();
	}

	/** @brief Tells the dungeon which layout to use
	 *  @param a_dungeon the dungeon we're constructing
	 *  @return a data object representing the new map layout
	 */
	public MapLayoutData GetMapLayoutData( Dungeon a_dungeon )
	{
		// Uses the current level's set. Random.Range with integers excludes the upper bound, so a
		// set with 3 entries gives index 0, 1 or 2. A set with no entries makes Range return 0,
		// which is out of range.
		MapLayoutSet mapLayoutSet = MapLayoutSets[ m_levelIndex ].Resolve();

		int randomIndex = UnityEngine.Random.Range( 0, mapLayoutSet.Entries.Count );
		return mapLayoutSet.Entries[ randomIndex ].Definition.Data;
	}

	public EncounterCard GetTransitionCardPrefab( Dungeon a_dungeon, MapLayoutData a_mapLayoutData )
	{
		// For example, 4 sets and m_levelIndex 3 leave 1 remaining level, so the end-encounter
		// card is returned. The QuickAdventure cheat returns it on any level.
		if( RemainingLevels == 1 || DebugMenu_Cheats.QuickAdventure )
		{
			return EndEncounterCardPrefab;
		}
		else
		{
			// On other levels the dungeon's own exit-card selection picks the card.
			return Dungeon.GetTransitionCardPrefab( a_dungeon.LevelExitCards, a_dungeon.LevelIndex, a_dungeon.LevelExitSelectionMode );
		}
	}
}
