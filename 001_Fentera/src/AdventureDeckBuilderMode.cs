/*
 * Runs the card-picking part of an adventure deck builder: a concrete mode supplies the source
 * cards, the cards chosen by default, the required total, and how to apply or discard the result,
 * and this base class runs the picking rounds. Init must run first, because it fills the pool,
 * seeds the chosen list and stores the deck builder that later calls use. In each round,
 * BeginChoice deals a random page of pool cards as a Choice and OnChoiceCardSelected moves picks
 * into it. EndChoice then moves those picks into ChosenCards, removes them from the pool and asks
 * the deck builder for the next round. OnUpdated and OnCurrentChoiceSet tell listeners about these
 * changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AssetBundles;

public abstract class AdventureDeckBuilderMode : MonoBehaviour
{
	#region Interface

	[SerializeField] private StringLink m_title = null;
	public IStringLibraryReader Title { get { return m_title; } }

	public List<Card> CardPool { get { return m_cardPool; } }
	public List<Card> ChosenCards { get { return m_chosenCards; } }

	/// <summary>
	/// Number of picks that ends one Choice; a value of zero or less means a Choice ends only when
	/// its cards run out, as Choice.IsDone shows.
	/// </summary>
	public abstract int ChoiceRequired { get; }
	public abstract bool ClearDeckBrowser { get; }
	public abstract bool CirculateCards { get; }

	/// <summary>
	/// Init calls these three hooks in order: the source links for the pool, the default chosen
	/// cards, then the total required.
	/// </summary>
	public abstract List<CardLink> GetSourceCardLinkList(AdventureCard a_adventureCard);
	public abstract IEnumerable<Card> GetDefaultChosenList(AdventureCard a_adventureCard);
	public abstract int CalculateTotalRequired(AdventureCard a_adventureCard);
	public abstract void Apply(Action a_callback);
	public abstract void Discard();

	public abstract CardTraitSummary GetTraitSummary(Card a_card);
	public abstract IStringLibraryReader Instructions { get; }
	public abstract object[] InstructionsParams { get; }

	#endregion						
	#region Data

	/// <summary>
	/// Cards still on offer; EndChoice removes each picked card from this list.
	/// </summary>
	private List<Card> m_cardPool = new List<Card>();
	private List<Card> m_chosenCards = new List<Card>();
	private AdventureDeckBuilder m_deckBuilder = null;

	protected AdventureDeckBuilder DeckBuilder { get { return m_deckBuilder; } }
	/// <summary>
	/// A negative total marks the mode optional: HasRequiredCards is then always met, but Init sets
	/// CanEnd to false, so IsDone stays false until the CanEnd setter is used.
	/// </summary>
	public bool Optional { get { return m_totalRequired < 0; } }
	public bool CanEnd { get { return m_canEnd; } set { m_canEnd = value; } }
	private int m_totalRequired = 0;
	public int TotalRequired { get { return m_totalRequired; } }

	private Choice m_currentChoice = null;
	/// <summary>
	/// Setting the property raises OnCurrentChoiceSet, and so does setting it to null in EndChoice;
	/// writing m_currentChoice directly does not.
	/// </summary>
	public Choice CurrentChoice { get { return m_currentChoice; } set { m_currentChoice = value; if(OnCurrentChoiceSet != null) { OnCurrentChoiceSet(m_currentChoice); } } }

	private bool m_canEnd = false;
	/// <summary>
	/// Cards offered in the previous round; the next Choice shows them only after the fresh pool
	/// cards run out.
	/// </summary>
	private List<Card> m_lastChoiceCards = new List<Card>();

	public delegate void ChoiceDelegate(Choice a_choice);
	public ChoiceDelegate OnCurrentChoiceSet = null;
	public delegate void ModeDelegate(AdventureDeckBuilderMode a_mode);
	public ModeDelegate OnUpdated = null;

	#endregion
	#region Logic

	/// <summary>
	/// Adds committed cards to the picks in the round still open; for example, 3 chosen plus 1
	/// picked in the current Choice gives 4.
	/// </summary>
	public int Progress { get { int progress = ChosenCards.Count; if(CurrentChoice != null) { progress += CurrentChoice.ChosenCards.Count; } return progress; } }

	public bool IsDone
	{
		get
		{
			if(!HasRequiredCards) { return false; }
			if(!CanEnd) { return false; }
			return true;
		}
	}

	private bool HasRequiredCards
	{
		get
		{
			// An empty pool counts as enough, so a mode with nothing left to pick cannot hold
			// IsDone at false.
			if(CardPool.Count == 0) { return true; }
			if(m_totalRequired < 0) { return true; }
			// Example: with a total of 4 and 3 cards chosen this is false; a fourth committed card
			// makes it true.
			return (m_chosenCards.Count >= m_totalRequired);
		}
	}

	public void Init(AdventureDeckBuilder a_deckBuilder)
	{
		// Both lists are cleared before refilling, so calling Init again does not keep old cards.
		CardPool.Clear();
		List<CardLink> cardLinkList = GetSourceCardLinkList(a_deckBuilder.AdventureCard);

		for(int i = 0; i < cardLinkList.Count; ++i)
		{
			CardLink cardLink = cardLinkList[i];
			m_cardPool.Add(cardLink.Resolve());
		}

		m_chosenCards.Clear();
		IEnumerable<Card> defaultCards = GetDefaultChosenList(a_deckBuilder.AdventureCard);
		foreach (Card card in defaultCards)
			m_chosenCards.Add(card);

		// Optional reads m_totalRequired, so the total must be set before CanEnd is derived from
		// it.
		m_totalRequired = CalculateTotalRequired(a_deckBuilder.AdventureCard);
		this.CanEnd = !this.Optional;
		// DeckBuilder is null until this point, and BeginChoice, SelectChoice and ChooseCard all
		// dereference it.
		m_deckBuilder = a_deckBuilder;

		if(this.OnUpdated != null) { this.OnUpdated(this); }
	}

	public void BeginChoice()
	{
		// The page size comes from the choice browser layout, so a Choice never holds more cards
		// than that threshold.
		this.CurrentChoice = new Choice(this.CardPool, m_lastChoiceCards, this.ChoiceRequired, this.DeckBuilder.ChoiceBrowser.Layout.PageThreshold);
		// Passes SelectChoice to the deck builder as the callback for this Choice.
		this.DeckBuilder.PrepareChoice(m_currentChoice, SelectChoice);
	}

	public void SelectChoice()
	{
		// The deck builder's group is unlocked for the switch to the choice browser's group, then
		// locked again.
		UISelection.UnlockGroup(this.DeckBuilder.SelectableGroup);
		UISelection.TrySetGroup(this.DeckBuilder.ChoiceBrowser.Container.SelectableGroup, false);
		UISelection.LockGroup(this.DeckBuilder.SelectableGroup, this.DeckBuilder.SelectableGroup);
	}

	private void ChooseCard(Card a_card)
	{
		// The card is added to the deck builder before the Choice records it. The round then
		// either goes on with selection restored or closes through EndChoice.
		this.DeckBuilder.AddCard(a_card);
		m_currentChoice.ChooseCard(a_card);

		if(!m_currentChoice.IsDone)
		{
			SelectChoice();
		}
		else
		{
			EndChoice();
		}

		if(this.OnUpdated != null) { this.OnUpdated(this); }
	}

	public void EndChoice()
	{
		// Commits the round by moving each picked card out of the pool and into ChosenCards.
		for(int i = 0; i < this.CurrentChoice.ChosenCards.Count; ++i)
		{
			Card card = m_currentChoice.ChosenCards[i];
			this.ChosenCards.Add(card);
			this.CardPool.Remove(card);
		}

		// Copies the cards left unpicked, since ChooseCard removed the picked ones, so the next
		// Choice can put them last.
		m_lastChoiceCards = new List<Card>(this.CurrentChoice.Cards);
		// Setting this raises OnCurrentChoiceSet with null before the deck builder is asked for
		// the next round.
		this.CurrentChoice = null;
		this.DeckBuilder.NextChoice();
	}

	public void OnBrowserCardHovered(CardContainer a_container, Card a_card, bool a_hovered)
	{
		// The concrete mode picks which summary panel to use; hovering fills and shows it, and
		// leaving hides it.
		CardTraitSummary traitSummary = GetTraitSummary(a_card);

		if(a_hovered)
		{
			traitSummary.Set(a_card);
			traitSummary.Transition.SetAutoShow();
		}
		else
		{
			traitSummary.Transition.SetAutoHide(true);
		}
	}

	#endregion
	#region Events

	public void OnChoiceCardSelected(Card a_card)
	{
		ChooseCard(a_card);
	}

	#endregion

	/// <summary>
	/// One round of picking: a random page of cards drawn from the pool, plus the cards picked from
	/// that page so far.
	/// </summary>
	public class Choice
	{
		public Choice(List<Card> a_cardPool, List<Card> a_lastChoiceCards, int a_required, int a_pageSize)
		{
			// Works on a copy so the mode's pool is not changed. Cards shown last round are moved
			// into usedCards, looping backwards so RemoveAt does not skip entries.
			List<Card> cardPool = new List<Card>(a_cardPool);
			List<Card> usedCards = new List<Card>();
			for(int i = cardPool.Count - 1; i >= 0; --i)
			{
				Card card = cardPool[i];
				if(a_lastChoiceCards.Contains(card))
				{
					cardPool.RemoveAt(i);
					usedCards.Add(card);
				}
			}

			// Draws at random from fresh cards first and only then from last round's cards.
			// Example: a pool of 5 with 2 shown last time and a page size of 4 gives the 3 fresh
			// cards, then one of the 2 used ones.
			while(m_cards.Count < a_pageSize && (cardPool.Count > 0 || usedCards.Count > 0))
			{
				Card card = null;
				if(cardPool.Count > 0)
				{
					int index = UnityEngine.Random.Range(0, cardPool.Count);
					card = cardPool[index];
					cardPool.RemoveAt(index);
				}
				else
				{
					int index = UnityEngine.Random.Range(0, usedCards.Count);
					card = usedCards[index];
					usedCards.RemoveAt(index);
				}
				
				m_cards.Add(card);
			}

			m_required = a_required;

			if(this.OnChoiceUpdated != null) { this.OnChoiceUpdated(this); }
		}

		private List<Card> m_cards = new List<Card>();
		private List<Card> m_chosenCards = new List<Card>();
		private int m_required = 0;
		public List<Card> Cards { get { return m_cards; } }
		public List<Card> ChosenCards { get { return m_chosenCards; } }
		public int Required { get { return m_required; } }

		public void ChooseCard(Card a_card)
		{
			// The picked card leaves Cards, so Cards ends up holding the unpicked cards that
			// EndChoice keeps.
			Cards.Remove(a_card);
			ChosenCards.Add(a_card);

			if(this.OnChoiceUpdated != null) { this.OnChoiceUpdated(this); }
		}

		public bool IsDone
		{
			get
			{
				// A round ends when nothing is left to pick, or, when Required is positive, once
				// enough picks are made. With Required of -1 only the first case applies.
				if(Cards.Count == 0) { return true; }
				if(m_required > 0 && ChosenCards.Count >= m_required) { return true; }
				return false;
			}
		}

		public ChoiceDelegate OnChoiceUpdated = null;
	}

	/// <summary>
	/// Wraps Apply so that a mode can run as one step of a Sequence.
	/// </summary>
	public class ApplySequencable : ISequencable
	{
		public ApplySequencable(AdventureDeckBuilderMode a_mode)
		{
			this.m_mode = a_mode;
		}

		public void Begin(Action a_callback)
		{
			m_mode.Apply(a_callback);
		}

		private AdventureDeckBuilderMode m_mode = null;
	}
}
