/*
 * Keeps an ordered list of cards, with the last entry as the top card, and moves each card to the
 * place that a layout object computes for it. A card enters through AcquireCard, which records it
 * and wires up its selection and hover handlers, and then through TransitionCardIn, which arranges
 * it and shifts its neighbours. It leaves through ReleaseCard and then TransitionCardOut, in that
 * order. Motion runs through each card's MotionController, and the arrive and reposition callbacks
 * set visibility, darkening, the idle animation and effects once a card settles. Static helpers
 * draw a card using discard and fallback tiers and sort cards by difficulty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Fentera.Data;
using System;
using System.Linq;
using UnityEngine.Serialization;
using Debug = UnityEngine.Debug;

public class CardContainer : MonoBehaviour
{
	private				UISelectable				m_selectable;

	[SerializeField]	protected CardContainerLayout	m_layoutPrefab;
						/// <summary>
						/// The layout instance spawned from m_layoutPrefab by SetLayout; every
						/// position, rotation, scale and visibility query goes through it.
						/// </summary>
						private CardContainerLayout		m_layout;

	[SerializeField]	private Transition				m_transition;
	[SerializeField]	private string					m_cardPositionFlightPath;

	/// <summary>
	/// Chooses which existing cards TransitionCardIn moves when a card is inserted; the enum below
	/// lists the choices.
	/// </summary>
	[SerializeField]	private RepositionOnAddType		m_repositionOnAdd;
	/// <summary>
	/// When set, adding a card at the top also moves the card just below it, and removing the top
	/// card moves the new top card.
	/// </summary>
	[SerializeField]	private bool					m_repositionTopCardOnAdd;
	[SerializeField]	private bool					m_repositionCardsOnRemove = true;
	[SerializeField]	[FormerlySerializedAs("m_repositionOnSelection")]
						private bool					m_repositionOnCardHover;
	/// <summary>
	/// When set, Awake and Show pass false to DisableCards, and Hide passes true.
	/// </summary>
	[SerializeField]	private bool 					m_hideCards;

	/// <summary>
	/// Source container that Refill drains and that GetCard searches when it is allowed to use the
	/// discard deck.
	/// </summary>
	[SerializeField]	private CardContainer			m_refillContainer;
	[SerializeField]	private bool					m_autoRefill;

	[SerializeField]	private DarkenOn				m_darkenOn;

	[SerializeField]	private CardTemplate.IdleAnim	m_idleAnim;
	[SerializeField]	protected Model					m_model;
	/// <summary>
	/// Added to a card panel's depth on transition in and subtracted on transition out; it is
	/// applied only when greater than zero, so the two steps cancel out.
	/// </summary>
	[SerializeField]	private int						m_panelDepthOffset;

	[Header("Selection")]
	[SerializeField]	bool							m_cardsSelectable;
	[SerializeField]	UISelectableGroup				m_selectableGroup;
	[SerializeField]	bool							m_cardsSelectableInMotion;
	[SerializeField]	bool							m_cardsClickableInMotion = true;
	[SerializeField]	bool							m_proxySelectable;
	[SerializeField]	bool							m_sendToSelectable;
	[SerializeField]	bool							m_hideSelection;

	[Header("Effects")]
	[SerializeField]	private EffectSet				m_effectSet;
	[SerializeField]	private string					m_arriveEffect = "card_arrive";
	[SerializeField]	private string					m_leaveEffect = "card_leave";
	[SerializeField]	private string					m_cardHoverEffect;
	[SerializeField]	private string					m_cardSelectEffect;
	[SerializeField]	private string					m_cardCancelEffect;

	/// <summary>
	/// Only SortByDifficulty and GetDisplacementRange read this curve; while it is null, Sort skips
	/// the difficulty pass.
	/// </summary>
	private				AnimationCurve					m_displacementCurve;
	
	public enum RepositionOnAddType
	{
		Subsequent,
		All,
		Previous,
		None,
	}

	public enum DarkenOn
	{
		Arrived,
		Added,
	}

	/// <summary>
	/// Index 0 is the bottom and Count - 1 is the top, as TopCard, MoveCardToBottom and
	/// MoveCardToTop show.
	/// </summary>
	protected			List<Card>					m_cards						= new List<Card>();
	/// <summary>
	/// AcquireCard appends a card here and TransitionCardIn removes it again, so the list only
	/// holds cards that have been acquired but not yet transitioned in.
	/// </summary>
	private				List<Card>					m_cardAddedOrder			= new List<Card>();
	/// <summary>
	/// OnCardArrived appends a card once it has settled and TransitionCardOut removes it, which
	/// makes LastArrivedCard the most recent card to finish arriving.
	/// </summary>
	private				List<Card>					m_cardArrivedOrder			= new List<Card>();
	/// <summary>
	/// Set by the instance RepositionCards overloads and polled in Update until it reports done.
	/// </summary>
	protected			RepositionCardsProcess		m_repositionCardsProcess;
	private				CardMotionConfig			m_cardMotionConfig;
	/// <summary>
	/// Index the last released card held before removal; the value is -1 until a card has been
	/// released.
	/// </summary>
	protected			int							m_lastRemovedIndex			= -1;

	/// <summary>
	/// Inputs for the static ArrangeCard. Container may be null, in which case Callback is called
	/// directly with a null container.
	/// </summary>
	public class ArrangeData
	{
		public Card					Card;
		public List<Card>			Cards;
		public Transform			Parent;
		public CardContainer		Container;
		public CardContainerLayout	Layout;
		public float				Duration;
		public FlightPath			FlightPath;
		public int					Index				= -1;
		public Action<Card, CardContainer, MotionTarget> Callback;
		public string				ContainerArriveEffect;
	}

	public class TransitionInData
	{
		public Card					Card;
		public float				Duration;
		public FlightPath			FlightPath;
		public bool					AllowReposition;
		public ITransition			Transition;
		/// <summary>
		/// A negative Index means the card's position in Cards is looked up when the transition
		/// starts.
		/// </summary>
		public int					Index				= -1;
		public bool					Arrange				= true;
		public Action<Card, CardContainer> Callback;
		public string				ContainerArriveEffect;
	}

	public class TransitionOutData
	{
		public Card					Card;
		public int					Index;
		public float				Duration;
		public bool					Arrange				= true;
		public string				ContainerLeaveEffect;
	}

	public class RepositionData
	{
		public Card							Card;
		public int							Index				= -1;
		/// <summary>
		/// RepositionCard runs with this default duration of 0.5 whenever the caller leaves
		/// Duration unset.
		/// </summary>
		public float						Duration			= 0.5f;
		public float						Delay;
		public FlightPath					FlightPath;
		public ITransition					Transition;
		public MotionTarget.TargetDelegate	Callback;
	}

	public delegate bool ConditionHandler();
	public delegate bool CardConditionHandler(Card a_card);

		/// <summary>
		/// HideSelection reports true only when every handler in this list returns true.
		/// </summary>
		private				List<ConditionHandler>			m_hideSelectionConditions	= new List<ConditionHandler>();
	/// <summary>
	/// CheckDarken darkens a card when any one of these handlers returns true.
	/// </summary>
	public				List<CardConditionHandler>		DarkenConditions			= new List<CardConditionHandler>();

	public delegate void CardDelegate(Card a_card);
	public	CardDelegate	CardAcquiredEvent;
	public	CardDelegate	CardArrivedEvent;
	public	CardDelegate	CardReleasedEvent;
	public	CardDelegate	CardRemovedEvent;
	public	CardDelegate	CardTransitionInEvent;
	public	CardDelegate	TransitionCardInEvent;

	public List<Card> Cards
	{
		get { return m_cards; }
	}

	public Card TopCard
	{
		get { return ( m_cards.Count > 0 ) ? m_cards[ m_cards.Count - 1 ] : null; }
	}

	public UISelectable Selectable
	{
		get { return m_selectable; }
	}

	public UISelectableGroup SelectableGroup
	{
		get { return m_selectableGroup; }
	}

	public string CardPositionFlightPath
	{
		get { return m_cardPositionFlightPath; }
		set { m_cardPositionFlightPath = value; }
	}

	public CardContainerLayout LayoutPrefab
	{
		get { return m_layoutPrefab; }
	}

	public CardContainerLayout Layout
	{
		get { return m_layout; }
	}

	public int LastRemovedIndex
	{
		get { return m_lastRemovedIndex; }
	}

	public CardContainer RefillContainer
	{
		get { return m_refillContainer; }
	}

	public bool HideCards
	{
		get { return m_hideCards; }
	}

	public bool ContainerHidden
	{
		get { return m_containerHidden; }
	}

	public AnimationCurve DisplacementCurve
	{
		set { m_displacementCurve = value; }
	}

	public bool AutoRefill
	{
		get { return m_autoRefill; }
		set { m_autoRefill = value; }
	}

	public Card LastAddedCard
	{
		// Returns null when no card is waiting between AcquireCard and TransitionCardIn.
		get { return m_cardAddedOrder.LastOrDefault(); }
	}

	public Card LastArrivedCard
	{
		get { return m_cardArrivedOrder.LastOrDefault(); }
	}

	/// <summary>
	/// Shared by every container. StaticReset empties it, and the static RepositionCards overload
	/// adds to it.
	/// </summary>
	public static List<BatchRepositionCardsProcess> BatchRepositionProcesses = new List<BatchRepositionCardsProcess>();

	public List<ConditionHandler> HideSelectionConditions
	{
		get { return m_hideSelectionConditions; }
	}

	public CardMotionConfig CardMotionConfig
	{
		get { return m_cardMotionConfig; }
	}

	public bool RepositionCardsOnRemove
	{
		get { return m_repositionCardsOnRemove; }
		set { m_repositionCardsOnRemove = value; }
	}

	public bool HideSelection
	{
		get
		{
			// The flag works as a master switch. With the flag set and no conditions registered,
			// the loop never runs and the result is true.
			if ( !m_hideSelection )
				return false;

			for ( int i = 0; i < HideSelectionConditions.Count; i++ )
			{
				ConditionHandler handler = HideSelectionConditions[ i ];
				if ( !handler() )
					return false;
			}

			return true;
		}
	}

	public static void StaticReset()
	{
		BatchRepositionProcesses.Clear();
	}

	/// <summary>
	/// Draws in three tiers and returns the first match. The first tier is the topmost matching
	/// card in the container itself. The second is a random matching card from the refill
	/// container. The third is a fresh copy of a random matching card from the fallback card sets.
	/// A null condition matches every card. Unless a_allowTransientCards is set, cards flagged
	/// InstantiatedOnDemand are skipped in the first two tiers. The method returns null when every
	/// enabled tier comes up empty or when no Challenge instance exists.
	/// </summary>
	public static DrawCardInfo GetCard( CardContainer a_container, Func<Card, bool> a_conditions, bool a_useDiscardDeck, bool a_useFallback, bool a_allowTransientCards )
	{
		a_conditions = a_conditions ?? ( c => true );

		// LastOrDefault scans from the top of the container, so of two matching cards at indices 1
		// and 4 the card at index 4 is drawn.
		Card drawCard = ( a_container.Cards.LastOrDefault( c => a_conditions( c ) && ( a_allowTransientCards || !c.CardData.InstantiatedOnDemand ) ) );
		if ( drawCard != null )
			return new DrawCardInfo( drawCard, a_container, a_container );

		if ( a_useDiscardDeck && a_container.RefillContainer != null )
		{
			List<Card> discardCards = a_container.RefillContainer.Cards.Where( c => a_conditions( c ) && ( a_allowTransientCards || !c.CardData.InstantiatedOnDemand ) ).ToList();
			if ( discardCards.Count > 0 )
			{
				Card drewFromDiscard = discardCards[ UnityEngine.Random.Range( 0, discardCards.Count ) ];
				// The draw is still made on behalf of a_container, but the source recorded is the
				// refill container, so the caller knows which container to take the card from.
				return new DrawCardInfo( drewFromDiscard, a_container, a_container.RefillContainer );
			}
		}

		if ( a_useFallback )
		{
			List<Card> fallbackCards = new List<Card>();

			var challenge = Challenge.Instance;
			if ( challenge != null )
			{
				var fallbackCardSets = new List<CardSet>();
				foreach ( var item in challenge.FallbackCardSets )
					fallbackCardSets.Add( item );

				// The manager's default set is used only when the challenge lists no fallback sets
				// of its own.
				if ( fallbackCardSets.Count == 0 )
					fallbackCardSets.Add( ChallengeManager.Instance.DefaultFallbackCardSet );

				for ( int j = 0; j < fallbackCardSets.Count; j++ )
				{
					var fallbackCardSet = fallbackCardSets[ j ];

					foreach ( var card in fallbackCardSet.Cards )
					{
						// Hidden cards are never offered as fallbacks. The transient-card filter
						// used by the first two tiers does not apply in this tier.
						if ( card.CardData.Hidden )
							continue;

						if ( a_conditions( card ) )
							fallbackCards.Add( card );
					}
				}

				if ( fallbackCards.Count > 0 )
				{
					var fallbackCard = fallbackCards[ UnityEngine.Random.Range( 0, fallbackCards.Count ) ];

					// The chosen card is cloned through its saved data and given a new GUID, so it
					// doesn't share an instance id with its template. It is also flagged
					// InstantiatedOnDemand, which makes Refill destroy it rather than deal it
					// back.
					var cd = fallbackCard.Save();
					cd.InstanceId = Guid.NewGuid().ToString();

					cd.InstantiatedOnDemand = true;

					var newCard = Card.Create( cd, a_container, true );
					Debug.Log( "Built " + newCard + " from card set (fallback)" );
					return new DrawCardInfo( newCard, a_container, a_container );
				}
			}
		}

		return null;
	}

	public List<CardData> Save()
	{
		List<CardData> cards = new List<CardData>();

		for ( int i = 0; i < Cards.Count; i++ )
		{
			cards.Add( Cards[ i ].Save() );
		}

		return cards;
	}

	public List<Card> Load( List<CardData> a_cardData )
	{
		var cards = new List<Card>();

		// Entries whose id has no card prefab in CardManager are skipped, so the returned list can
		// be shorter than the input.
		foreach ( CardData cardData in a_cardData )
		{
			Card cardPrefab = CardManager.Instance.GetCardById( cardData.Id );

			if ( cardPrefab != null )
			{
				Card card = Card.Create( cardPrefab, this, true );
				card.Load( cardData );
				cards.Add( card );
			}
		}

		return cards;
	}

	/// <summary>
	/// The order matters: the layout must exist before RepositionCards queries it, and the
	/// component is disabled afterwards so that Update does not run until a later reposition
	/// enables it.
	/// </summary>
	protected virtual void Awake()
	{
		if ( m_model == null )
		{
			m_model = GetComponent<Model>();
		}

		if ( m_model != null )
		{
			m_model.Init( null, null );
		}

		if ( m_effectSet != null )
		{
			m_effectSet.Init();
		}

		m_selectable = GetComponent<UISelectable>();

		// Spawn layout prefab
		SetLayout( m_layoutPrefab );

		RepositionCards();

		m_cardMotionConfig = GetComponent<CardMotionConfig>();

		enabled = false;
	}

	protected virtual void Start()
	{
	}

	/// <summary>
	/// Update only runs while the component is enabled. When the active process reports done, the
	/// method disables the component, completes the process and clears it.
	/// </summary>
	protected virtual void Update()
	{
		if ( m_repositionCardsProcess != null )
		{
			if ( m_repositionCardsProcess.Update() )
			{
				enabled = false;
				m_repositionCardsProcess.Complete();
				m_repositionCardsProcess = null;
			}
		}
	}

	/// <summary>
	/// Destroys any previous layout before spawning the new one, so at most one layout object hangs
	/// under this container.
	/// </summary>
	public virtual CardContainerLayout SetLayout( CardContainerLayout a_layoutPrefab )
	{
		if ( m_layout != null )
		{
			Destroy( m_layout.gameObject );
		}

		m_layout = ObjectUtils.Instantiate( a_layoutPrefab, transform, true );
		return m_layout;
	}

	/// <summary>
	/// Records ownership only: it inserts the card into the list and configures its selection,
	/// effects and handlers, but it does not move the card. An index past the end is clamped so the
	/// card is appended; for example, with 3 cards an index of 10 inserts at 3. Call
	/// TransitionCardIn afterwards to place the card.
	/// </summary>
	public void AcquireCard( Card a_card, int a_index )
	{
		m_cards.Insert( Mathf.Min( a_index, m_cards.Count ), a_card );
		m_cardAddedOrder.Add( a_card );

		a_card.Selectable.IsSelectable = m_cardsSelectable;
		a_card.Selectable.SelectableInMotion = m_cardsSelectableInMotion;
		a_card.Selectable.ClickableInMotion = m_cardsClickableInMotion;

		a_card.HoverEffect = m_cardHoverEffect;
		a_card.SelectEffect = m_cardSelectEffect;
		a_card.CancelEffect = m_cardCancelEffect;

		// If we have a UI Selectable...
		if ( Selectable != null && m_cardsSelectable )
		{
			a_card.Selectable.sendToSelectable = ( m_sendToSelectable ) ? Selectable : null;
			a_card.Selectable.selectableProxy = ( m_proxySelectable ) ? Selectable : null;
		}

		// If we have a list we want to insert it at the correct index there.
		if ( SelectableGroup != null )
		{
			SelectableGroup.Add( a_card.Selectable, a_index );
		}

		// These subscriptions are undone in ReleaseCard, which must run once for every acquire so
		// that no handler stays attached.
		a_card.OnHovered += OnCardHovered;
		a_card.Selectable.OnChangeSelection += OnCardChangedSelection;

		a_card.OnAcquiredBy( this );

		OnAcquireCard( a_card, a_index );
		if ( CardAcquiredEvent != null )
		{
			CardAcquiredEvent( a_card );
		}
	}

	public void ValidateEquippedCard( Card a_card )
	{
		if ( DeckManager.Instance != null )
		{
			if ( DeckManager.Instance.GetDiscardDeck( a_card ) == this )
			{
				if ( a_card is ModifierCard )
				{
					var modifier = a_card as ModifierCard;
					if ( modifier.IsEquipped )
					{
						Debug.LogException( new Exception( "Modifier Card " + modifier.name + " has been discarded while equipped: " + ( Encounter.Instance != null ? Encounter.Instance.name : "No Encounter" ) ) );
					}
				}

				if ( a_card is EquipmentCard )
				{
					var item = a_card as EquipmentCard;
					if ( item.IsEquipped )
					{
						Debug.LogException( new Exception( "Equipment Card " + item.name + " has been discarded while equipped: " + ( Encounter.Instance != null ? Encounter.Instance.name : "No Encounter" ) ) );
					}
				}
			}
		}
	}

	protected virtual void OnAcquireCard( Card a_card, int a_index )
	{
	}

	/// <summary>
	/// Runs the two entry steps in order, acquiring the card first and then transitioning it in,
	/// with neighbour repositioning allowed.
	/// </summary>
	public void AddCard( Card.DealData a_dealData )
	{
		AcquireCard( a_dealData.Card, a_dealData.Index );

		var info = new TransitionInData()
		{
			Card				= a_dealData.Card,
			Index				= a_dealData.Index,
			Duration			= a_dealData.Duration,
			FlightPath			= a_dealData.FlightPath,
			AllowReposition		= true,
			Callback			= a_dealData.Callback,
			Arrange				= a_dealData.Arrange
		};

		TransitionCardIn( info );
	}

	/// <summary>
	/// Places a card that is already in the list. The layout is told about the card first, then the
	/// card is arranged, either by motion or, when Arrange is false, by reparenting it in place and
	/// finishing at once. Neighbours are moved next, the depth and idle animation are set, and the
	/// card is taken out of the added-order list.
	/// </summary>
	public void TransitionCardIn( TransitionInData a_data )
	{
		if ( a_data.Index < 0 )
		{
			a_data.Index = Cards.IndexOfRef( a_data.Card );
		}

		OnTransitionCardIn( a_data.Card, a_data.Index, a_data.Duration );

		// Ask the layout for the card's index and depth offset
		m_layout.OnCardAdded( a_data.Card, a_data.Index, m_cards );
		
		Action<Card, CardContainer, MotionTarget> arrivedCallback = null;
		if ( a_data.Callback != null )
		{
			// This adapts the caller's two-argument callback to the three-argument form that
			// ArrangeData expects, dropping the MotionTarget.
			arrivedCallback = ( Card c, CardContainer cc, MotionTarget t ) => { a_data.Callback( c, cc ); };
		}

		var arrangeData = new ArrangeData()
		{
			Card					= a_data.Card,
			Cards					= Cards,
			Parent					= transform,
			Container				= this,
			Layout					= Layout,
			Duration				= a_data.Duration,
			FlightPath				= a_data.FlightPath,
			Index					= a_data.Index,
			Callback				= arrivedCallback,
			ContainerArriveEffect	= a_data.ContainerArriveEffect
		};

		if ( a_data.Arrange )
		{
			ArrangeCard( arrangeData );

			// Reposition other cards
			if ( a_data.AllowReposition )
			{
				// Worked example: with 5 cards and a new card at index 2, Subsequent moves indices
				// 3 and 4, Previous moves 0 and 1, and All moves 0, 1, 3 and 4. The new card is
				// never moved here because it was arranged above.
				if ( m_repositionOnAdd != RepositionOnAddType.None )
				{
					for ( int i = 0; i < m_cards.Count; i++ )
					{
						// Filter cards to reposition
						bool shouldRepositionCard = false;
						// Subsequent moves only the cards above the insertion point and Previous
						// only those below it. All moves every card except the new one.
						if ( i > a_data.Index && m_repositionOnAdd == RepositionOnAddType.Subsequent )
						{
							shouldRepositionCard = true;
						}
						else if ( i < a_data.Index && m_repositionOnAdd == RepositionOnAddType.Previous )
						{
							shouldRepositionCard = true;
						}
						else if ( i != a_data.Index && m_repositionOnAdd == RepositionOnAddType.All )
						{
							shouldRepositionCard = true;
						}

						if ( shouldRepositionCard )
						{
							RepositionData repositionData = new RepositionData()
							{
								Card					= m_cards[ i ],
								Index					= i,
								Duration				= a_data.Duration
							};
							RepositionCard( repositionData );
						}
					}
				}
				// This fires only when the new card went on top of at least two cards. The card
				// below it is moved with the default 0.5 duration, not with the duration of the
				// transition.
				if ( m_repositionTopCardOnAdd && a_data.Index == m_cards.Count - 1 && m_cards.Count > 1 )
				{
					var index = m_cards.Count - 2;

					var card = m_cards[ index ];

					RepositionData repositionData = new RepositionData()
					{
						Card					= card,
						Index					= index
					};
					RepositionCard( repositionData );
				}
			}
		}
		else
		{
			a_data.Card.transform.SetParent( transform, true );
			OnArrangeCardComplete( null, arrangeData );
		}

		// Set the depth
		if ( a_data.Card.CardTemplate != null )
		{
			if ( a_data.Card.CardTemplate.Panel != null && m_panelDepthOffset > 0 )
			{
				a_data.Card.CardTemplate.Panel.depth += m_panelDepthOffset;
				a_data.Card.CardTemplate.Panel.SetDirty();
			}

			a_data.Card.CardTemplate.TriggerIdleAnim( CardTemplate.IdleAnim.Idle );
		}


		if ( m_darkenOn == DarkenOn.Added )
		{
			UpdateCardDarken( a_data.Card );
		}

		// The card is treated as having completed its add, so LastAddedCard no longer returns it.
		m_cardAddedOrder.RemoveRef( a_data.Card );

		if ( this.CardTransitionInEvent != null )
		{
			this.CardTransitionInEvent( a_data.Card );
		}
	}

	/// <summary>
	/// Removes the card from the list and undoes what AcquireCard set up. It returns the index the
	/// card held, which is also stored as LastRemovedIndex and in the card's container history. It
	/// does not move the card; TransitionCardOut does that.
	/// </summary>
	public int ReleaseCard( Card a_card )
	{
		int index = m_cards.IndexOfRef( a_card );
		m_cards.RemoveAt( index );
		m_lastRemovedIndex = index;

		// Remove from UISelectable list if there is one
		if ( Selectable )
		{
			// Links are cleared only when they still point at this container's selectable, so a
			// link that another container set is left alone.
			if ( m_sendToSelectable && a_card.Selectable.sendToSelectable == Selectable )
			{
				a_card.Selectable.sendToSelectable = null;
			}
			if ( a_card.Selectable.selectableProxy == Selectable )
			{
				a_card.Selectable.selectableProxy = null;
			}
		}

		if ( SelectableGroup != null )
		{
			SelectableGroup.Remove( a_card.Selectable );
		}

		a_card.AddToContainerHistory( this, index );

		a_card.OnReleasedBy( this );

		a_card.HoverEffect = null;
		a_card.CancelEffect = null;

		a_card.OnHovered -= OnCardHovered;
		a_card.Selectable.OnChangeSelection -= OnCardChangedSelection;

		if ( CardReleasedEvent != null )
		{
			CardReleasedEvent( a_card );
		}

		return index;
	}

	/// <summary>
	/// Runs the two exit steps in order, releasing the card first and then transitioning it out
	/// with the index it held.
	/// </summary>
	public void RemoveCard( Card a_card, float a_duration = 0f )
	{
		int index = ReleaseCard( a_card );

		var info = new TransitionOutData()
		{
			Card = a_card,
			Index = index,
			Duration = a_duration
		};

		TransitionCardOut( info );
	}

	/// <summary>
	/// Expects a card that has already been released, so that m_cards no longer holds it and
	/// a_data.Index is the slot it held before removal.
	/// </summary>
	public void TransitionCardOut( TransitionOutData a_data )
	{
		a_data.Card.Show();

		if ( a_data.Duration > 0f )
		{
			// The effect name is the base leave effect plus a suffix that the effect config picks
			// from the time since the last leave effect. When it returns no suffix, nothing plays
			// and the timestamp stays put. No effect plays for instant moves with a duration of
			// zero.
			var containerLeaveEffect = a_data.ContainerLeaveEffect ?? m_leaveEffect;
			if ( !String.IsNullOrEmpty( containerLeaveEffect ) )
			{
				float timeSinceLast = Time.time - m_lastTransitionOutTime;
				string effectType = CardManager.Instance.ContainerEffectConfig.GetEffectType( timeSinceLast );
				if ( !String.IsNullOrEmpty( effectType ) )
				{
					TriggerEffect( containerLeaveEffect + effectType );
					m_lastTransitionOutTime = Time.time;
				}
			}
		}

		m_layout.OnCardRemoved( a_data.Card, a_data.Index, m_cards );

		if ( a_data.Arrange )
		{
			// Reposition other cards
			if ( m_repositionCardsOnRemove )
			{
				// After removal every card from the vacated slot upward has shifted down by one.
				// With 4 cards and index 1 removed, 3 remain and indices 1 and 2 are moved.
				for ( int i = a_data.Index; i < m_cards.Count; i++ )
				{
					Card card = m_cards[ i ];

					RepositionData repositionData = new RepositionData()
					{
						Card					= card,
						Index					= i,
						Duration				= a_data.Duration
					};
					RepositionCard( repositionData );
				}
			}
			// Index equal to the new count means the top card was removed. The card that is now on
			// top is then moved, unless the container is empty.
			if ( m_repositionTopCardOnAdd && a_data.Index == m_cards.Count && m_cards.Count > 0 )
			{
				var index = m_cards.Count - 1;

				var card = m_cards[ index ];

				RepositionData repositionData = new RepositionData()
				{
					Card					= card,
					Index					= index,
					Duration				= a_data.Duration
				};
				RepositionCard( repositionData );
			}
		}

		if ( a_data.Card.CardTemplate != null && m_panelDepthOffset > 0 )
		{
			if ( a_data.Card.CardTemplate.Panel != null )
			{
				a_data.Card.CardTemplate.Panel.depth -= m_panelDepthOffset;
				a_data.Card.CardTemplate.Panel.SetDirty();
			}
		}

		// A container that is empty after removal pulls every card back from its refill container.
		if ( AutoRefill && m_cards.Count == 0 )
		{
			Refill();
		}

		m_cardArrivedOrder.RemoveRef( a_data.Card );

		// The card is reactivated whatever state the container left it in.
		a_data.Card.gameObject.SetActive( true );

		OnCardRemoved( a_data.Card );
	}

	private float m_lastTransitionInTime;
	private float m_lastTransitionOutTime;
	private bool m_containerHidden;

	/// <summary>
	/// Static so it can place a card under any parent and layout. A negative Index is resolved from
	/// Cards. When the card is already at its target, the completion runs at once and null is
	/// returned; otherwise completion runs from the motion callback.
	/// </summary>
	public static MotionTarget ArrangeCard( ArrangeData a_arrangeData )
	{
		var cardTransform = a_arrangeData.Card.transform;
		var oldParent = cardTransform.parent;
		if ( oldParent != a_arrangeData.Parent )
		{
			cardTransform.SetParent( a_arrangeData.Parent, true );
		}

		if ( a_arrangeData.Index < 0 )
		{
			a_arrangeData.Index = a_arrangeData.Cards.IndexOf( a_arrangeData.Card );
		}

		// Calculate the layout position, position and rotation relative to target parent
		var position = a_arrangeData.Layout.GetPosition( a_arrangeData.Card, a_arrangeData.Cards, a_arrangeData.Index );
		var rotation = a_arrangeData.Layout.GetRotation( a_arrangeData.Card, a_arrangeData.Cards, a_arrangeData.Index );
		var scale = a_arrangeData.Layout.GetScale( a_arrangeData.Card, a_arrangeData.Cards );

		if ( RequiresMotion( a_arrangeData.Card, a_arrangeData.Parent, position, rotation, scale ) )
		{
			var motionTarget = new MotionTarget()
			{
				Transform				= cardTransform,
				Parent					= a_arrangeData.Parent,
				ToPosition				= position,
				ToRotation				= rotation,
				ToScale					= scale,
				Duration				= a_arrangeData.Duration,
				FlightPath				= a_arrangeData.FlightPath,
				Callback				= delegate( MotionController mc, MotionTarget mt )
				{
					OnArrangeCardComplete( mt, a_arrangeData );
				}
			};

			a_arrangeData.Card.MotionController.SetTarget( motionTarget );
			return motionTarget;
		}
		else
		{
			OnArrangeCardComplete( null, a_arrangeData );
			return null;
		}
	}

	/// <summary>
	/// Compares exact world position and rotation and exact local scale against the layout's
	/// targets, with no tolerance, so any difference at all starts a motion.
	/// </summary>
	private static bool RequiresMotion( Card a_card, Transform a_parent, Vector3 a_position, Quaternion a_rotation, Vector3 a_scale )
	{
		Vector3 targetPosition = a_position;
		Quaternion targetRotation = a_rotation;
		if ( a_parent != null )
		{
			targetPosition = a_parent.TransformPoint( targetPosition );
			targetRotation = a_parent.rotation * Quaternion.Inverse( targetRotation );
		}

		if ( a_card.transform.position != targetPosition )
			return true;

		if ( a_card.transform.rotation != targetRotation )
			return true;

		if ( a_card.transform.localScale != a_scale )
			return true;

		return false;
	}

	private static void OnArrangeCardComplete( MotionTarget a_motionTarget, ArrangeData a_arrangeData )
	{
		if ( a_arrangeData.Container != null )
		{
			a_arrangeData.Container.OnCardArrived( a_motionTarget, a_arrangeData );
		}
		else
		{
			if ( a_arrangeData.Callback != null )
			{
				a_arrangeData.Callback( a_arrangeData.Card, null, a_motionTarget );
			}
		}
	}

	/// <summary>
	/// Queues a batch process on the shared static list; nothing in this class runs the queued
	/// process.
	/// </summary>
	public static void RepositionCards( BatchRepositionCardsProcess.Data a_batchRepositionData )
	{
		var batchProcess = new BatchRepositionCardsProcess( a_batchRepositionData );
		BatchRepositionProcesses.Add( batchProcess );
	}

	/// <summary>
	/// Moves a card that is already in the list to its layout slot. A visible card is shown before
	/// the motion starts, so it is seen while moving. The final show or hide is applied on
	/// completion. Returns the motion target, or null when the card was already in place and
	/// completion ran immediately.
	/// </summary>
	public MotionTarget RepositionCard( RepositionData a_data )
	{
		var cardTransform = a_data.Card.transform;
		var containerTransform = transform;

		// Set parent
		if ( cardTransform.parent != containerTransform )
		{
			cardTransform.parent = containerTransform;
		}

		if ( a_data.Index < 0 )
		{
			a_data.Index = m_cards.IndexOfRef( a_data.Card );
		}

		MotionController motionController = a_data.Card.MotionController;

		// Calculate the layout position, position and rotation relative to target parent
		Vector3 position = m_layout.GetPosition( a_data.Card, m_cards, a_data.Index );
		Quaternion rotation = m_layout.GetRotation( a_data.Card, m_cards, a_data.Index );
		Vector3 scale = m_layout.GetScale( a_data.Card, m_cards );

		bool visible = Layout.GetVisibility( this, a_data.Card, Cards, a_data.Index );
		if ( visible )
		{
			a_data.Card.Show();
		}

		// Guard unnecessary motion
		if ( RequiresMotion( a_data.Card, containerTransform, position, rotation, scale ) )
		{
			var motionDuration = a_data.Duration;

			var target = new MotionTarget()
			{
				Transform				= cardTransform,
				Parent					= containerTransform,
				ToPosition				= position,
				ToRotation				= rotation,
				ToScale					= scale,
				Duration				= motionDuration,
				Delay					= a_data.Delay,
				FlightPath				= a_data.FlightPath,
				Transition				= a_data.Transition,
				Callback				= ( MotionController mc, MotionTarget mt ) => { OnRepositionCardComplete( a_data, mt ); }
			};

			SetMotionTarget( target, motionController );

			return target;
		}
		else
		{
			OnRepositionCardComplete( a_data, null );
			return null;
		}
	}

	private void OnRepositionCardComplete( RepositionData a_data, MotionTarget a_motionTarget )
	{
		// Set visibility on layout changes
		bool visible = Layout.GetVisibility( this, a_data.Card, Cards, a_data.Index );
		if ( visible )
		{
			a_data.Card.Show();
		}
		else
		{
			a_data.Card.Hide();
		}

		if ( a_data.Callback != null )
		{
			a_data.Callback( a_data.Card.MotionController, a_motionTarget );
		}
	}

	/// <summary>
	/// Retargeting a controller that is already moving redirects the current motion in place
	/// instead of starting a new target.
	/// </summary>
	protected virtual void SetMotionTarget( MotionTarget a_target, MotionController a_motionController )
	{
		if( a_motionController.HasTarget )
		{
			a_motionController.Retarget( a_target );
		}
		else
		{
			a_motionController.SetTarget( a_target );
		}
	}

	public void Shuffle()
	{
		m_cards.Shuffle();
	}

	public bool IsTransitioning()
	{
		for( int i = 0; i < m_cards.Count; i++ )
		{
			Card card = m_cards[ i ];
			if ( card.MotionController.HasTarget )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Yields one frame at a time while any card still has a motion target, and ends on the first
	/// frame when none does. An empty container ends at once.
	/// </summary>
	public IEnumerator WaitForCardTransitions()
	{
		while ( true )
		{
			bool isMoving = false;
			for ( int i = 0; i < m_cards.Count; i++ )
			{
				Card card = m_cards[ i ];
				if ( card.MotionController.HasTarget )
				{
					yield return null;
					isMoving = true;
					break;
				}
			}

			if ( !isMoving )
			{
				break;
			}
		}
	}

	protected virtual void OnTransitionCardIn( Card a_card, int a_index, float a_duration )
	{
	}
	
	/// <summary>
	/// Runs once a card reaches its slot, whether after motion or immediately. It records arrival
	/// order, plays the arrive effect, sets visibility, notifies the layout, starts the idle
	/// animation, applies darkening in Arrived mode, raises CardArrivedEvent and finally calls the
	/// caller's callback.
	/// </summary>
	protected virtual void OnCardArrived( MotionTarget a_motionTarget, ArrangeData a_arrangeData )
	{
		Card card = a_arrangeData.Card;

		m_cardArrivedOrder.Add( card );

		if ( a_arrangeData.Duration > 0 )
		{
			// A null arrive effect on the data falls back to the container default, but an empty
			// string disables the effect. The suffix and timestamp rules match the leave effect in
			// TransitionCardOut.
			var containerArriveEffect = a_arrangeData.ContainerArriveEffect ?? m_arriveEffect;
			if ( !String.IsNullOrEmpty( containerArriveEffect ) )
			{
				float timeSinceLast = Time.time - m_lastTransitionInTime;
				string effectType = CardManager.Instance.ContainerEffectConfig.GetEffectType( timeSinceLast );
				if ( !String.IsNullOrEmpty( effectType ) )
				{
					TriggerEffect( containerArriveEffect + effectType );
					m_lastTransitionInTime = Time.time;
				}
			}
		}

		// Set visibility on layout changes
		bool visible = Layout.GetVisibility( this, card, Cards, a_arrangeData.Index );
		if ( visible )
		{
			card.Show();
		}
		else
		{
			card.Hide();
		}

		m_layout.OnCardArrived( card, m_cards );

		if ( card.CardTemplate != null )
		{
			if ( m_idleAnim != CardTemplate.IdleAnim.None )
				card.CardTemplate.TriggerIdleAnim( m_idleAnim );
		}

		if ( m_darkenOn == DarkenOn.Arrived )
		{
			UpdateCardDarken( card );
		}

		if( CardArrivedEvent != null )
		{
			CardArrivedEvent( card );
		}

		// If we have a callback, alert them
		if ( a_arrangeData.Callback != null )
		{
			a_arrangeData.Callback( card, this, a_motionTarget );
		}
	}

	protected virtual void OnCardRemoved( Card a_card )
	{
		if( CardRemovedEvent != null )
		{
			CardRemovedEvent( a_card );
		}
	}

	/// <summary>
	/// The hidden flag is set at once. With a transition, the cards are disabled only after it
	/// stops animating; without one, they are disabled immediately.
	/// </summary>
	public void Hide()
	{
		m_containerHidden = true;
		if ( m_transition != null )
		{
			m_transition.SetAutoHide( false );
			StartCoroutine( WaitAndDisableCards() );
		}
		else
		{
			DisableCards( true );
		}
	}

	public void Show()
	{
		if ( m_transition != null )
		{
			m_transition.SetAutoShow();
		}

		m_containerHidden = false;

		DisableCards( false );
	}

	public delegate void OnDisableCardsHandler( bool a_tf );
	public OnDisableCardsHandler OnDisableCardsEvent;

	/// <summary>
	/// Hiding hides every card. Showing re-shows only the cards the layout reports as visible, and
	/// leaves the others in their current state.
	/// </summary>
	private void DisableCards( bool tf )
	{
		if ( OnDisableCardsEvent != null )
			OnDisableCardsEvent( tf );

		m_layout.gameObject.SetActive( !tf );

		for ( int i = 0; i < m_cards.Count; i++ )
		{
			Card card = m_cards[ i ];
			if ( tf )
			{
				card.Hide();
			}
			else
			{
				// Check card visibility
				if ( Layout.GetVisibility( this, card, Cards, i ) )
				{
					card.Show();
					if ( card.CardTemplate != null )
					{
						card.CardTemplate.TriggerIdleAnim( m_idleAnim );
					}
				}
			}
		}
	}

	private IEnumerator WaitAndDisableCards()
	{
		if ( m_transition != null )
		{
			while ( m_transition.IsTransitioning )
			{
				yield return null;
			}
		}

		DisableCards( true );
	}

	/// <summary>
	/// Swaps the two list slots and the two cards' world position and rotation instantly, with no
	/// motion; scale is not exchanged. Nothing happens if either card is absent.
	/// </summary>
	public void SwapCardIndicesAndPositions( Card a_first, Card a_second )
	{
		var firstIndex = m_cards.IndexOf( a_first );
		var secondIndex = m_cards.IndexOf( a_second );
		if ( firstIndex >= 0 && secondIndex >= 0 )
		{
			var tempCard = m_cards[ firstIndex ];
			m_cards[ firstIndex ] = m_cards[ secondIndex ];
			m_cards[ secondIndex ] = tempCard;

			var tempPos = m_cards[ firstIndex ].transform.position;
			m_cards[ firstIndex ].transform.position = m_cards[ secondIndex ].transform.position;
			m_cards[ secondIndex ].transform.position = tempPos;

			var tempRotation = m_cards[ firstIndex ].transform.rotation;
			m_cards[ firstIndex ].transform.rotation = m_cards[ secondIndex ].transform.rotation;
			m_cards[ secondIndex ].transform.rotation = tempRotation;
		}
	}

	public void RepositionCards( float a_duration )
	{
		RepositionCards( a_duration, 0f );
	}
	
	public void RepositionCards( float a_duration, float a_delay )
	{
		RepositionCards( a_duration, a_delay, null, null );
	}

	/// <summary>
	/// This overload uses a 0.5 duration with no delay, and it is the form called from Awake,
	/// Refill and hover.
	/// </summary>
	public void RepositionCards( Action a_callback = null )
	{
		RepositionCards( 0.5f, 0f, null, a_callback );
	}

	public void RepositionCards( float a_duration, float a_delay, string a_containerEffect, Action a_callback )
	{
		RepositionCards( m_cards, a_duration, a_delay, a_containerEffect, a_callback );
	}

	/// <summary>
	/// Builds a new process that replaces any running one, and gives each card its list index as
	/// its slot. Only cards that actually need to move add a target, and Update is enabled so the
	/// process is polled until it finishes.
	/// </summary>
	public void RepositionCards( List<Card> a_cards, float a_duration, float a_delay, string a_containerEffect, Action a_callback )
	{
		RepositionCardsProcess.Data repositionData = new RepositionCardsProcess.Data()
		{
			Container			= this,
			Delay				= a_delay,
			GetContainerEffect	= ( CardContainer cc ) => { return a_containerEffect; },
			Callback			= a_callback
		};

		m_repositionCardsProcess = new RepositionCardsProcess( repositionData );

		for ( int i = 0; i < a_cards.Count; i++ )
		{
			RepositionData data = new RepositionData()
			{
				Card				= a_cards[ i ],
				Index				= i,
				Duration			= a_duration,
				Delay				= a_delay
			};
			var target = RepositionCard( data );

			if ( target != null )
			{
				m_repositionCardsProcess.Targets.Add( target );
			}
		}

		enabled = true;
	}

	/// <summary>
	/// Destroys every card object without releasing it, so no release or removal events fire; the
	/// order lists are reset and the layout is notified.
	/// </summary>
	public void Clear()
	{
		foreach ( var card in m_cards )
		{
			Destroy( card.gameObject );
		}

		m_cards.Clear();
		m_cardAddedOrder.Clear();
		m_cardArrivedOrder.Clear();

		m_layout.OnContainerCleared();
	}

	public delegate void CardHoveredDelegate( CardContainer a_container, Card a_card, bool a_isOver );
	public CardHoveredDelegate OnCardHoveredEvent;

	/// <summary>
	/// The external event fires first, then the layout reacts to the hover; with repositioning on
	/// hover, every card is then moved to its new slot.
	/// </summary>
	private void OnCardHovered( Card a_card, bool a_hovered )
	{
		if ( OnCardHoveredEvent != null )
		{
			OnCardHoveredEvent( this, a_card, a_hovered );
		}

		m_layout.OnCardHovered( a_card, m_cards, a_hovered );

		if ( m_repositionOnCardHover )
		{
			RepositionCards();
		}
	}

	private void OnCardChangedSelection( UISelectable a_from, UISelectable a_to )
	{
		if ( OnCardChangedSelectionEvent != null )
		{
			OnCardChangedSelectionEvent( this, a_from, a_to );
		}
	}

	public delegate void ContainerCardChangedSelectionDelegate( CardContainer a_container, UISelectable a_from, UISelectable a_to );
	public ContainerCardChangedSelectionDelegate OnCardChangedSelectionEvent;

	/// <summary>
	/// The card list is copied so that the batch keeps a fixed list while cards leave this
	/// container.
	/// </summary>
	public CardBatchDeal DiscardAll( Action a_callback = null )
	{
		Action<CardBatchDeal.Data> queueCallback = null;
		if( a_callback != null )
		{
			queueCallback = ( CardBatchDeal.Data d ) => { a_callback(); };
		}

		CardBatchDeal.Data data = new CardBatchDeal.Data()
		{
			Cards			= new List<Card>( Cards ),
			QueueCallback	= queueCallback
		};
		return Card.Discard( data );
	}

	/// <summary>
	/// Only reorders the list. When a displacement curve is set, a difficulty pass runs first, then
	/// the even-distribution sort runs; the reverse flag, true by default, flips the result.
	/// Callers must reposition afterwards, as Refill does.
	/// </summary>
	public void Sort( bool a_reverse = true )
	{
		if( m_displacementCurve != null )
		{
			m_cards = SortByDifficulty( m_cards );
		}

		m_cards = CardSortMethodEvenlyDistribute.Sort( m_cards );
		
		if ( a_reverse )
			m_cards.Reverse();
	}

	/// <summary>
	/// Removes the card before clamping, so the bound is the reduced count. Moving index 1 of 5
	/// cards to index 4 removes it, clamps 4 to the new count of 4, and inserts it at the end.
	/// Unknown cards are ignored.
	/// </summary>
	public void MoveCardIndex( Card a_card, int a_index )
	{
		int index = m_cards.IndexOfRef( a_card );
		if ( index != -1 )
		{
			m_cards.RemoveAt( index );
			int clampIndex = Mathf.Clamp( a_index, 0, m_cards.Count );
			m_cards.Insert( clampIndex, a_card );
		}
	}

	public void MoveCardToBottom( Card card )
	{
		MoveCardIndex( card, 0 );
	}

	public void MoveCardToTop( Card card )
	{
		MoveCardIndex( card, Cards.Count - 1 );
	}

	/// <summary>
	/// The loop ends only when the refill container is empty, so each pass must take its top card
	/// out. On-demand copies are removed and destroyed, and the rest are dealt into this container;
	/// afterwards the cards are sorted and moved.
	/// </summary>
	public void Refill()
	{
		if ( m_refillContainer != null )
		{
			var refillCards = m_refillContainer.Cards;
			if ( refillCards.Count > 0 )
			{
				Debug.Log( "Refilling " + gameObject.name );

				while ( m_refillContainer.Cards.Count > 0 )
				{
					var card = m_refillContainer.TopCard;

					if ( card.CardData.InstantiatedOnDemand )
					{
						m_refillContainer.RemoveCard( card );
						Destroy( card.gameObject );
					}
					else
					{
						Card.Deal( m_refillContainer, this, null );
					}
				}
				Sort();
				RepositionCards();
			}
		}
	}

	public void UpdateCardDarken( Card a_card )
	{
		a_card.Darken( CheckDarken( a_card ) );
	}

	protected virtual bool CheckDarken( Card a_card )
	{
		for ( int i = 0; i < DarkenConditions.Count; i++ )
		{
			var handler = DarkenConditions[ i ];
			if ( handler( a_card ) )
				return true;
		}

		return false;
	}

	public void TriggerEffect( string a_effect )
	{
		if ( !String.IsNullOrEmpty( a_effect ) )
		{
			if ( m_model != null )
			{
				if ( m_effectSet != null )
				{
					m_effectSet.Trigger( a_effect, m_model );
				}
			}
		}
	}

	/// <summary>
	/// Shuffles a copy of the cards, then walks each difficulty from the lowest to the highest and
	/// takes cards within a window around that difficulty. The window widens or narrows with the
	/// displacement curve as more cards are placed. An empty input gives a minimum above the
	/// maximum, so the loop never runs and an empty list is returned.
	/// </summary>
	public List<Card> SortByDifficulty( List<Card> a_cards )
	{
		int minDifficulty = Int32.MaxValue;
		int maxDifficulty = Int32.MinValue;

		foreach ( var card in a_cards )
		{
			minDifficulty = Mathf.Min( minDifficulty, card.Difficulty );
			maxDifficulty = Mathf.Max( maxDifficulty, card.Difficulty );
		}

		List<Card> sortedCards = new List<Card>( a_cards );
		sortedCards.Shuffle();

		List<Card> difficultySortedCards = new List<Card>();

		for ( int i = minDifficulty; i <= maxDifficulty; i++ )
		{
			int range = GetDisplacementRange( a_cards, difficultySortedCards.Count );

			Card matchingCard = sortedCards.FirstOrDefault( c => c.Difficulty >= i - range && c.Difficulty <= i + range );
			while ( matchingCard != null )
			{
				difficultySortedCards.Add( matchingCard );
				sortedCards.Remove( matchingCard );

				range = GetDisplacementRange( a_cards, difficultySortedCards.Count );

				matchingCard = sortedCards.FirstOrDefault( c => c.Difficulty >= i - range && c.Difficulty <= i + range );
			}
		}

		return difficultySortedCards;
	}

	/// <summary>
	/// Maps the share of cards already placed through the curve and scales by the total. For
	/// example, with 10 cards, 3 placed and a curve value of 0.25 at 0.3, the result is floor(10 ×
	/// 0.25) = 2, so difficulties within i ± 2 match.
	/// </summary>
	private int GetDisplacementRange( List<Card> a_cards, int a_cardCount )
	{
		float displacement = m_displacementCurve.Evaluate( Mathf.InverseLerp( 0, a_cards.Count, a_cardCount ) );
		return Mathf.FloorToInt( a_cards.Count * displacement );
	}
}
