/*
 * Browses a card container around a centre index kept in the layout. Cards before the page start
 * form a left stack and cards after the page end form a right stack. A separate layout-controller
 * selectable takes left/right navigation and moves the centre by one, clamped to the card list.
 * Navigation from any card is forwarded to that controller. Selecting a page card, a stack card or
 * the controller raises the matching delegate; a stack selection also steps the centre toward that
 * side. The centre is re-clamped when cards are acquired or released, and every centre change
 * repositions the cards.
 */
using System;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(CardContainer))]
public class CardBrowser : MonoBehaviour
{
	public delegate int ClampDelegate(int a_input);

	public delegate void SimpleDelegate();

	private enum CardLocation
	{
		Page = 0x0,
		LeftStack = 0x1,
		RightStack = 0x2
	}

	[SerializeField]
	private UISelectable m_layoutController;

	private CardContainer m_container;

	public CardContainer.CardHoveredDelegate OnPageCardHovered;

	public Card.CardDelegate OnPageCardSelected;

	public Card.CardDelegate OnLeftStackCardSelected;

	public Card.CardDelegate OnRightStackCardSelected;

	public Card.CardDelegate OnLayoutControllerSelected;

	public SimpleDelegate OnAddToDeckFailed;

	private CardBrowserLayout BrowserLayout => m_container.Layout as CardBrowserLayout;

	public CardContainer Container => m_container;

	public UISelectable LayoutController => m_layoutController;

	/// <summary>
	/// Returns null when the container is empty; otherwise the card at the centre index.
	/// </summary>
	public Card LayoutControllerCard => (m_container.Cards.Count <= 0) ? null : m_container.Cards[CentreIndex];

	public int CentreIndex => BrowserLayout.CentreIndex;

	public int PageStartIndex => BrowserLayout.PageStartIndex;

	public int PageEndIndex => BrowserLayout.PageEndIndex;

	private void Awake()
	{
		m_container = GetComponent<CardContainer>();
		m_container.CardAcquiredEvent += OnCardAcquired;
		m_container.CardReleasedEvent += OnCardReleased;
		m_container.OnCardHoveredEvent += OnContainerCardHovered;
		m_container.SelectableGroup.SelectAction = BrowserSelectAction;
		m_layoutController.OnNavigateEvent += OnLayoutNavigate;
		m_layoutController.OnHoverEvent += OnLayoutHover;
	}

	private void Start()
	{
		m_container.SelectableGroup.ScrollAction = OnScrolled;
	}

	public void RefreshCentreIndex(int a_centreIndex)
	{
		BrowserLayout.CentreIndex = ClampIndex(a_centreIndex);
	}

	private void OnCardAcquired(Card a_card)
	{
		a_card.Selectable.OnNavigateEvent += OnContainerNavigate;
		// The card count changed, so the centre is re-clamped. For example, with 5 cards and a
		// centre of 4, releasing one card pulls the centre to 3.
		RefreshCentreIndex(CentreIndex);
	}

	private void OnCardReleased(Card a_card)
	{
		a_card.Selectable.OnNavigateEvent -= OnContainerNavigate;
		// A released card leaves unhovered, and it no longer forwards navigation.
		a_card.Hover(null, false);
		RefreshCentreIndex(CentreIndex);
	}

	private void BrowserSelectAction(UISelectable a_selectable)
	{
		Card component = a_selectable.GetComponent<Card>();
		if (component != null)
		{
			CardLocation cardLocation = GetCardLocation(component);
			if (cardLocation == CardLocation.Page)
			{
				if (OnPageCardSelected != null)
				{
					OnPageCardSelected(component);
				}
				return;
			}
			switch (cardLocation)
			{
			case CardLocation.LeftStack:
				// Clicking a stack steps the centre one card toward it but does not hover the new
				// centre card.
				OnLayoutNavigate(InputButton.Left, a_hoverCentreCard: false);
				UISelection.TryClearHover(a_selectable);
				if (OnLeftStackCardSelected != null)
				{
					OnLeftStackCardSelected(component);
				}
				return;
			case CardLocation.RightStack:
				OnLayoutNavigate(InputButton.Right, a_hoverCentreCard: false);
				UISelection.TryClearHover(a_selectable);
				if (OnRightStackCardSelected != null)
				{
					OnRightStackCardSelected(component);
				}
				return;
			}
		}
		// Only selectables without a Card reach this point, because every card location returns
		// above.
		if (a_selectable == LayoutController && OnLayoutControllerSelected != null)
		{
			OnLayoutControllerSelected(LayoutControllerCard);
		}
	}

	private void OnLayoutNavigate(InputButton a_inputButton)
	{
		// Navigation from the controller itself hovers the new centre card, whereas stack clicks
		// and scrolling do not.
		OnLayoutNavigate(a_inputButton, a_hoverCentreCard: true);
	}

	private void OnLayoutNavigate(InputButton a_inputButton, bool a_hoverCentreCard)
	{
		int centreIndex = CentreIndex;
		int num = centreIndex;
		// Other buttons leave num unchanged, so the check below skips any update.
		switch (a_inputButton)
		{
		case InputButton.Left:
			num--;
			break;
		case InputButton.Right:
			num++;
			break;
		}
		num = ClampIndex(num);
		if (num != centreIndex)
		{
			// Unhovers the old centre card before the index moves, so only one card stays hovered.
			OnLayoutHover(null, a_hover: false);
			BrowserLayout.CentreIndex = ClampIndex(num);
			OnLayoutSelectionChanged(a_hoverCentreCard);
		}
	}

	private int ClampIndex(int a_input)
	{
		int num = a_input;
		// The upper bound never drops below 0. An empty container forces index 0, and 6 cards
		// allow 0 to 5.
		return Mathf.Clamp(num, 0, Mathf.Max(0, m_container.Cards.Count - 1));
	}

	private void OnLayoutHover(UISelectable a_selectable, bool a_hover)
	{
		Card layoutControllerCard = LayoutControllerCard;
		if (layoutControllerCard != null)
		{
			layoutControllerCard.Hover(null, a_hover);
		}
	}

	private void OnLayoutSelectionChanged(bool a_hoverCentreCard)
	{
		bool flag = a_hoverCentreCard;
		// The new centre card is hovered only while this container's group holds the selection.
		if (m_container.SelectableGroup.Selection.SelectedGroup != m_container.SelectableGroup)
		{
			flag = false;
		}
		if (flag)
		{
			OnLayoutHover(null, a_hover: true);
		}
		m_container.RepositionCards(0.2f);
	}

	private void OnContainerNavigate(InputButton a_inputButton)
	{
		// Moves hover to the layout controller and, if that works, replays the button on it.
		// Arrowing from any card therefore moves the centre.
		if (UISelection.TryHover(m_layoutController))
		{
			m_layoutController.OnInputButton(a_inputButton);
		}
	}

	private void OnScrolled(UISelectable a_selectable, float a_delta)
	{
		if (a_delta > 0f)
		{
			OnLayoutNavigate(InputButton.Left, a_hoverCentreCard: false);
		}
		else if (a_delta < 0f)
		{
			OnLayoutNavigate(InputButton.Right, a_hoverCentreCard: false);
		}
	}

	private void OnContainerCardHovered(CardContainer a_container, Card a_card, bool a_tf)
	{
		// Hovers are forwarded only for cards on the current page; stack cards are ignored.
		if (a_card != null && GetCardLocation(a_card) == CardLocation.Page && OnPageCardHovered != null)
		{
			OnPageCardHovered(a_container, a_card, a_tf);
		}
	}

	public void ResetLayout()
	{
		OnLayoutHover(null, a_hover: false);
		// Sets the centre back to 0 without repositioning the cards.
		BrowserLayout.CentreIndex = 0;
	}

	public void UpdateSelection()
	{
		// The card converts to a bool through Unity's object conversion, so the centre card is
		// hovered only when one exists.
		OnLayoutSelectionChanged(LayoutControllerCard);
	}

	public int GetCardPageIndex(Card a_card)
	{
		// Gives the page-relative position. With PageStartIndex 3, the card at index 5 is page
		// index 2.
		return m_container.Cards.IndexOfRef(a_card) - PageStartIndex;
	}

	public int GetActualIndexFromPageIndex(int a_pageIndex)
	{
		return PageStartIndex + a_pageIndex;
	}

	private CardLocation GetCardLocation(Card a_card)
	{
		int num = m_container.Cards.IndexOfRef(a_card);
		// PageEndIndex counts as part of the page, so only indices beyond it fall in the right
		// stack.
		if (num < BrowserLayout.PageStartIndex)
		{
			return CardLocation.LeftStack;
		}
		if (num > BrowserLayout.PageEndIndex)
		{
			return CardLocation.RightStack;
		}
		return CardLocation.Page;
	}
}
