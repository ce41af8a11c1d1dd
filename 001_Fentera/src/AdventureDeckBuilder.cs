/*
 * Runs the adventure deck-building screen as a queue of modes. Build deals each mode's card pool
 * into a holding container and queues the modes in array order. NextChoice then drives the loop:
 * it returns the choice browser's cards to the pool, retires a finished mode, dequeues the next,
 * or asks the current mode for another choice. Finished modes are applied together as a sequence,
 * either before a mode that clears the deck browser or once the queue is empty. At the end, chosen
 * cards from circulating modes go to Adventure.LastChosenCards, every mode discards, the adventure
 * card is dealt to the encounter container, and Build's callback runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


using Object = UnityEngine.Object;

public class AdventureDeckBuilder : MonoBehaviour, ICardProcessorOwner
{
	[ SerializeField ]
	private AdventureDeckBuilderMode[] m_modes;

	[ SerializeField ]
	private UISelectableGroup m_selectableGroup;

	[ SerializeField ]
	private CardContainer m_poolContainer;

	[ SerializeField ]
	private AltCardBrowser m_choiceBrowser;

	[ SerializeField ]
	private AltCardBrowser m_deckBrowser;

	[ SerializeField ]
	private Menu m_menu;

	[ SerializeField ]
	private Menu m_inspectMenu;

	[ SerializeField ]
	private CardInfoPanel m_cardInfoPanel;

	[ SerializeField ]
	private CardContainerLayout m_zoomLayoutPrefab;

	[ SerializeField ]
	private StringLink m_startButtonText;

	// -----------

	private AdventureCard m_adventureCard;

	private AdventureDeckBuilderMode m_currentMode;
	private Queue< AdventureDeckBuilderMode > m_modeQueue = new Queue< AdventureDeckBuilderMode >();

	/// <summary>
	/// Finished modes that are not applied yet. ApplyCompletedModes applies them and clears the
	/// list.
	/// </summary>
	private List< AdventureDeckBuilderMode > m_completedModes = new List< AdventureDeckBuilderMode >();

	/// <summary>
	/// Stored by Build and called by Complete when the whole build finishes.
	/// </summary>
	private Action m_callback;

	// -----------

	private CardProcessor m_cardProcessor = new CardProcessor();

	// -----------

	public AdventureDeckBuilderMode.ModeDelegate OnModeSet;


	// -----------

	public AdventureCard AdventureCard
	{
		get
		{
			return m_adventureCard;
		}
	}

	public AltCardBrowser ChoiceBrowser
	{
		get
		{
			return m_choiceBrowser;
		}
	}

	public UISelectableGroup SelectableGroup
	{
		get
		{
			return m_selectableGroup;
		}
	}

	public AdventureDeckBuilderMode CurrentMode
	{
		get
		{
			return m_currentMode;
		}
	}

	private void Start()
	{
		m_choiceBrowser.OnPageItemSelected += OnChoiceSelectableSelected;
		m_choiceBrowser.Container.OnCardHoveredEvent += OnBrowserCardHovered;

		// Deck browser cards get no select action. Only hover is wired there, for the inspect
		// button.
		m_deckBrowser.Container.SelectableGroup.SelectAction = null;
		m_deckBrowser.Container.OnCardHoveredEvent += OnBrowserCardHovered;
	}

	private void Update()
	{
		// The card processor is ticked once per frame.
		m_cardProcessor.Update();
	}

	public void Build( AdventureCard a_adventureCard, Action a_callback )
	{
		m_adventureCard = a_adventureCard;

		// The hand stays hidden during the build. Complete shows it again.
		DeckManager.Instance.HidePlayerHand( false, false );



		for( int i = 0; i < m_modes.Length; ++i )
		{
			var mode = m_modes[ i ];
			mode.Init( this );

			CardBatchDeal.Data poolData = new CardBatchDeal.Data
			{
				Cards = new List< Card >( mode.CardPool ),
				ToContainer = m_poolContainer
			};

			Card.Deal( poolData );

			m_modeQueue.Enqueue( mode );
		}

		MenuManager.Instance.Push( m_menu );

		// Must be set before NextChoice, because with no modes NextChoice goes straight to
		// ModesComplete.
		m_callback = a_callback;

		NextChoice();
	}

	public void NextChoice()
	{
		// Prepare browser for next choice while we wait
		CardBatchDeal.Data clearPoolData = new CardBatchDeal.Data
		{
			Cards = new List< Card >( m_choiceBrowser.Container.Cards ),
			ToContainer = m_poolContainer
		};

		Card.Deal( clearPoolData );



		// A finished mode is retired and listeners get null before the next mode is announced.
		if( m_currentMode != null && m_currentMode.IsDone )
		{
			m_completedModes.Add( m_currentMode );
			m_currentMode = null;

			if( OnModeSet != null )
				OnModeSet( null );
		}

		if( m_currentMode == null )
		{
			if( m_modeQueue.Count > 0 )
			{
				m_currentMode = m_modeQueue.Dequeue();

				if( OnModeSet != null )
					OnModeSet( m_currentMode );


				// Finished modes are applied before a mode that clears the deck browser begins.
				if( m_currentMode.ClearDeckBrowser )
				{
					ApplyCompletedModes
					(
						delegate()
						{
							BeginMode( m_currentMode );
						}
					);
				}
				else
					BeginMode( m_currentMode );


			}
			else
			{
				ApplyCompletedModes( ModesComplete );
			}
		}
		else
		{
			// The current mode is not done yet, so it offers another choice.
			m_currentMode.BeginChoice();
		}
	}

	private void BeginMode( AdventureDeckBuilderMode a_mode )
	{
		// The layout is sized for the cards already shown plus this mode's chosen cards, before
		// those cards are dealt.
		m_deckBrowser.Layout.CardCount = m_deckBrowser.Container.Cards.Count + a_mode.ChosenCards.Count;


		CardBatchDeal.Data displayData = new CardBatchDeal.Data
		{
			Cards = new List< Card >( a_mode.ChosenCards ),
			ToContainer = m_deckBrowser.Container
		};

		Card.Deal( displayData );


		// Add an optional button
		if( a_mode.Optional )
		{
			var startButton = new NavBarButton.Data
			{
				Action = delegate( UISelectable s )
				{
					EndCurrentOptionalMode();
				},

				Text = m_startButtonText
			};

			UI2D.Instance.PrimaryNavBar.SetF3Button( startButton );
		}


		m_currentMode.BeginChoice();
	}

	private void EndCurrentOptionalMode()
	{
		UISelection.BlockSelection( m_selectableGroup );
		UI2D.Instance.PrimaryNavBar.SetF3Button( null );

		// CanEnd is set before EndChoice so the optional mode may finish without more picks.
		m_currentMode.CanEnd = true;
		m_currentMode.EndChoice();
	}

	public void PrepareChoice( AdventureDeckBuilderMode.Choice a_choice, Action a_callback )
	{
		ChoiceBrowser.Container.SelectableGroup.ClearHistory();
		// Each choice gets a fresh selection history and a layout sized to its card count.
		ChoiceBrowser.Layout.CardCount = a_choice.Cards.Count;

		// Alphabetical
		List< Card > sortedCards = a_choice.Cards.OrderBy( ( Card c ) => c.CachedTitle ).ToList();

		CardBatchDeal.Data choiceData = new CardBatchDeal.Data
		{
			Cards = sortedCards,
			ToContainer = ChoiceBrowser.Container,
			Callback = delegate( CardBatchDeal.Data d ) { a_callback(); }
		};

		Card.Deal( choiceData );
	}

	private void ApplyCompletedModes( Action a_callback )
	{
		List< ISequencable > applySequencables = new List< ISequencable >();

		for( int i = 0; i < m_completedModes.Count; ++i )
		{
			var mode = m_completedModes[ i ];
			var applySequencable = new AdventureDeckBuilderMode.ApplySequencable( mode );
			applySequencables.Add( applySequencable );
		}

		m_completedModes.Clear();

		// With nothing to apply, the callback runs at once instead of starting an empty sequence.
		if( applySequencables.Count > 0 )
			Sequence.Begin( applySequencables, a_callback );
		else
			a_callback();
	}

	public void AddCard( Card a_card )
	{
		UISelection.BlockSelection( m_selectableGroup );

		// Both layouts change by one card before the deal. Index 0 puts the card at the front of
		// the deck browser.
		ChoiceBrowser.Layout.CardCount = ChoiceBrowser.Container.Cards.Count - 1;
		m_deckBrowser.Layout.CardCount = m_deckBrowser.Container.Cards.Count + 1;

		// Move the card
		Card.DealData dealData = new Card.DealData
		{
			Card = a_card,
			ToContainer = m_deckBrowser.Container,
			Index = 0
		};

		Card.Deal( dealData );

		m_deckBrowser.Container.RepositionCards( null );
		m_choiceBrowser.Container.RepositionCards( null );
	}

	private void ModesComplete()
	{
		foreach( var mode in m_modes )
		{
			// Cards from a mode are held out for the next adventure only when the mode circulates
			// cards.
			if( mode.CirculateCards )
			{
				for( int i = 0; i < mode.ChosenCards.Count; ++i )
				{
					var chosenCard = mode.ChosenCards[ i ];
					Adventure.LastChosenCards.Add( chosenCard );
				}
			}

			mode.Discard();
		}

		// The menu is popped before the adventure card moves. Complete runs only once that deal
		// finishes.
		MenuManager.Instance.Pop( m_menu.Priority );

		Card.DealData dealData = new Card.DealData()
		{
			Card = m_adventureCard,
			ToContainer = DeckManager.Instance.EncounterContainer,
			Callback = delegate( Card c, CardContainer cc ) { Complete(); }
		};

		// Put adventure card at bottom
		Card.Deal( dealData );
	}

	private void Complete()
	{
		DeckManager.Instance.ShowPlayerHand( false, false );
		m_callback();
	}

	// -----------

	private void OnBrowserCardHovered( CardContainer a_container, Card a_card, bool a_hovered )
	{
		if( m_currentMode != null )
		{
			m_currentMode.OnBrowserCardHovered( a_container, a_card, a_hovered );

			// The inspect button shows while a card is hovered and goes away when the hover ends.
			if( a_hovered )
			{
				var inspectButton = new NavBarButton.Data
				{
					Action = Inspect,
					Text = UIStrings.Instance.Inspect,
					AlternateInputButton = InputButton.Inspect
				};

				UI2D.Instance.PrimaryNavBar.SetF2Button( inspectButton );
			}
			else
				UI2D.Instance.PrimaryNavBar.ClearF2Button();
		}
	}

	private void OnChoiceSelectableSelected( UISelectable a_selectable )
	{
		if( m_currentMode != null )
		{
			Card card = a_selectable.GetComponent< Card >();
			m_currentMode.OnChoiceCardSelected( card );
		}
	}

	private void Inspect( UISelectable a_selectable )
	{
		MenuManager.Instance.Push( m_inspectMenu );
		UI2D.Instance.PrimaryNavBar.ClearF2Button();

		Card card = a_selectable.GetComponent< Card >();

		CardZoom.ZoomData zoomData = new CardZoom.ZoomData
		{
			Card = card,
			CancelAction = OnInspectCancel,
			CancelText = UIStrings.Instance.Back,
			Position = CardZoom.PositionType.FarLeft,
			InfoPanel = m_cardInfoPanel,
			LayoutPrefab = m_zoomLayoutPrefab
		};

		// Selection is blocked while the zoom is open. OnInspectCancel gives it back.
		UISelection.BlockSelection( a_selectable );
		UI3D.Instance.CardZoom.Zoom( zoomData );
	}

	private void OnInspectCancel( Card a_card )
	{
		MenuManager.Instance.Pop( m_inspectMenu.Priority );
		a_card.Back( true );

		// The card is put back in its container first. Then the builder's group is unlocked,
		// selection moves to the card's container, and the group is locked again.
		a_card.Container.RepositionCards( null );

		UISelection.UnlockGroup( SelectableGroup );
		UISelection.TrySetGroup( a_card.Container.SelectableGroup, false );
		UISelection.LockGroup( SelectableGroup, SelectableGroup );
	}

	public CardProcessor CardProcessor
	{
		get
		{
			return m_cardProcessor;
		}
	}
}
