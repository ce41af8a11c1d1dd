/*
 * Deck-building mode that shows the card set and the player's deck in two paged card browsers and
 * moves cards between them. Selecting a card in the set browser tries to add it to the deck.
 * Selecting an unpinned deck card removes it, while a pinned one shows a dialogue instead. The add
 * and remove hooks deal the moved card into the other container and then re-lay out the container
 * it left. AttachSelectionEvents and DetachSelectionEvents subscribe and unsubscribe the same
 * handlers on both browsers, so they are meant to be called in pairs.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class BrowserDeckBuilderMode<T> : DeckBuilderMode<T> where T : Card
{
	[SerializeField]
	private CardBrowser m_cardSetBrowser;

	[SerializeField]
	private CardBrowser m_deckBrowser;

	[SerializeField]
	private StringLink m_addText;

	public override CardContainer PlayerDeckContainer
	{
		get
		{
			return m_deckBrowser.Container;
		}
	}

	/// <summary>
	/// Every card maps to the same set container, whatever the card, because the whole set is shown
	/// in one browser.
	/// </summary>
	protected override CardContainer GetCardSetContainer(Card a_card)
	{
		return m_cardSetBrowser.Container;
	}

	public override void SelectBuild()
	{
		// Focus goes to the set browser by default. When the set is empty but the deck has cards,
		// it goes to the deck instead, so something selectable has focus.
		UISelectableGroup selectableGroup = m_cardSetBrowser.Container.SelectableGroup;
		if (m_cardSetBrowser.Container.Cards.Count == 0 && m_deckBrowser.Container.Cards.Count > 0)
		{
			selectableGroup = m_deckBrowser.Container.SelectableGroup;
		}
		// Hover and group locks are released first so the group can be cleared and set again. The
		// last call locks it together with the deck builder's browser group.
		UISelection.UnlockHoveredObject(selectableGroup);
		UISelection.UnlockGroup(selectableGroup);
		UISelection.TryClearGroup(selectableGroup);
		UISelection.TrySetGroup(selectableGroup);
		UISelection.LockGroup(selectableGroup, DeckBuilder.Instance.BrowserSelectableGroup);
	}

	protected override bool TryAddToDeck(Card a_card)
	{
		// The set browser's hover is cleared only when the add is expected to pass: the mode
		// allows adding and the requirement check returns null. A rejected card keeps its hover,
		// and the base call still decides the result.
		if (CanAddToDeck && PlayerDeckUtils.CheckRequirements(a_card, Source, RarityRules) == null)
		{
			UISelection.TryClearHover(m_cardSetBrowser.Container.SelectableGroup);
		}
		return base.TryAddToDeck(a_card);
	}

	protected override void OnAddToDeck(Card a_card)
	{
		// The deck insert position mirrors the card's page slot in the set browser. For example, a
		// card in page slot 3 goes to the deck browser's actual index for slot 3. That index is
		// clamped to 0..deck count, so an out-of-range mapping appends the card at the end.
		int cardPageIndex = m_cardSetBrowser.GetCardPageIndex(a_card);
		int a_actualIndexFromPageIndex = m_deckBrowser.GetActualIndexFromPageIndex(cardPageIndex);
		a_actualIndexFromPageIndex = Mathf.Clamp(a_actualIndexFromPageIndex, 0, m_deckBrowser.Container.Cards.Count);
		Card.Deal(new Card.DealData
		{
			Card = a_card,
			ToContainer = m_deckBrowser.Container,
			Index = a_actualIndexFromPageIndex,
			Duration = 0.2f
		});
		m_cardSetBrowser.Container.RepositionCards(0.2f);
	}

	protected override void OnRemoveFromDeck(Card a_card)
	{
		// By default the card goes to the end of the hidden pool. If it matches an active category
		// filter, it returns to the visible set browser at its computed index instead. A duration
		// of 0 places it instantly, while the deck closes the gap over 0.2 s.
		CardContainer cardContainer = Deck.CardPoolContainer;
		int index = cardContainer.Cards.Count - 1;
		if (CheckActiveCategories(a_card))
		{
			cardContainer = m_cardSetBrowser.Container;
			index = GetCardIndex(a_card, cardContainer.Cards);
		}
		Card.Deal(new Card.DealData
		{
			Card = a_card,
			ToContainer = cardContainer,
			Index = index,
			Duration = 0f
		});
		m_deckBrowser.Container.RepositionCards(0.2f);
	}

	protected override void AttachSelectionEvents()
	{
		m_deckBrowser.Container.SelectableGroup.OnChildHoveredEvent += OnContainerChildHovered;
		m_deckBrowser.OnPageCardSelected += OnDeckPageCardSelected;
		m_deckBrowser.OnLayoutControllerSelected += OnDeckLayoutControllerCardSelected;
		// Cancel on either browser leaves through Build(null). Clearing the fallthrough select
		// action makes clicks on empty space do nothing.
		m_deckBrowser.Container.SelectableGroup.CancelAction = OnBrowserCardCancelled;
		m_deckBrowser.Container.SelectableGroup.FallthroughSelectable.SelectAction = null;
		m_deckBrowser.OnPageCardHovered += OnBuildCardHovered;
		m_cardSetBrowser.Container.SelectableGroup.OnChildHoveredEvent += OnContainerChildHovered;
		m_cardSetBrowser.OnPageCardSelected += OnCardSetPageCardSelected;
		m_cardSetBrowser.OnLayoutControllerSelected += OnCardSetLayoutControllerSelected;
		m_cardSetBrowser.Container.SelectableGroup.CancelAction = OnBrowserCardCancelled;
		m_cardSetBrowser.Container.SelectableGroup.FallthroughSelectable.SelectAction = null;
		m_cardSetBrowser.OnPageCardHovered += OnBuildCardHovered;
		base.AttachSelectionEvents();
	}

	protected override void DetachSelectionEvents()
	{
		m_deckBrowser.Container.SelectableGroup.OnChildHoveredEvent -= OnContainerChildHovered;
		m_deckBrowser.OnPageCardSelected -= OnDeckPageCardSelected;
		m_deckBrowser.OnLayoutControllerSelected -= OnDeckLayoutControllerCardSelected;
		m_deckBrowser.Container.SelectableGroup.CancelAction = null;
		m_deckBrowser.OnPageCardHovered -= OnBuildCardHovered;
		m_cardSetBrowser.Container.SelectableGroup.OnChildHoveredEvent -= OnContainerChildHovered;
		m_cardSetBrowser.OnPageCardSelected -= OnCardSetPageCardSelected;
		m_cardSetBrowser.OnLayoutControllerSelected -= OnCardSetLayoutControllerSelected;
		m_cardSetBrowser.Container.SelectableGroup.CancelAction = null;
		m_cardSetBrowser.OnPageCardHovered -= OnBuildCardHovered;
		base.DetachSelectionEvents();
	}

	protected override void OnPopulatePlayerCardSet()
	{
		m_cardSetBrowser.ResetLayout();
	}

	/// <summary>
	/// Page and layout-controller selections share one handler. The flag decides whether the deck
	/// browser's layout controller is passed on to SetSelection.
	/// </summary>
	private void OnDeckPageCardSelected(Card a_card)
	{
		OnDeckCardSelected(a_card, false);
	}

	private void OnDeckLayoutControllerCardSelected(Card a_card)
	{
		OnDeckCardSelected(a_card, true);
	}

	private void OnDeckCardSelected(Card a_card, bool a_selectLayoutController)
	{
		if (a_card != null)
		{
			if (!a_card.CardData.Pinned)
			{
				UISelection.TryClearHover(m_deckBrowser.Container.SelectableGroup);
				List<Card> cards = m_deckBrowser.Container.Cards;
				// The index is read before RemoveFromDeck, so SetSelection receives the card's
				// position from before it left the list.
				int a_oldIndex = cards.IndexOfRef(a_card);
				RemoveFromDeck(a_card);
				SetSelection(cards, a_oldIndex, m_cardSetBrowser.Container.SelectableGroup, a_selectLayoutController ? m_deckBrowser.LayoutController : null);
			}
			else
			{
				// Pinned cards are not removed: a dialogue is shown and a voice trigger is posted.
				Dialogue dialogue = Dialogue.Show(PinnedDialoguePrefab);
				// The tip text is set only when its Key is not null or empty.
				if (a_card.PinnedTip != null && !string.IsNullOrEmpty(a_card.PinnedTip.Key))
				{
					dialogue.SetText(a_card.PinnedTip);
				}
				Voice.Instance.PostTrigger(Voice.Trigger.DeckBuilderPinned);
			}
		}
	}

	private void OnCardSetPageCardSelected(Card a_card)
	{
		// On success, selection moves to the deck browser using the card's set index. On failure,
		// the browser's optional failure callback runs.
		if (TryAddToDeck(a_card))
		{
			List<Card> cards = m_cardSetBrowser.Container.Cards;
			int index = cards.IndexOfRef(a_card);
			SetSelection(cards, index, m_deckBrowser.Container.SelectableGroup);
		}
		else if (m_cardSetBrowser.OnAddToDeckFailed != null)
		{
			m_cardSetBrowser.OnAddToDeckFailed();
		}
	}

	private void OnCardSetLayoutControllerSelected(Card a_card)
	{
		// Layout-controller selections with no card are ignored.
		if (a_card == null)
		{
			return;
		}
		if (TryAddToDeck(a_card))
		{
			List<Card> cards = m_cardSetBrowser.Container.Cards;
			int index = cards.IndexOfRef(a_card);
			SetSelection(cards, index, m_deckBrowser.Container.SelectableGroup, m_cardSetBrowser.LayoutController);
		}
		else if (m_cardSetBrowser.OnAddToDeckFailed != null)
		{
			m_cardSetBrowser.OnAddToDeckFailed();
		}
	}

	private void OnBrowserCardCancelled(UISelectable a_selectable)
	{
		DeckBuilder.Instance.Build(null);
	}
}
