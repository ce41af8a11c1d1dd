/*
 * Pages a card container left or right by moving the layout's page start index one card at a time.
 * The index is clamped between zero and the card count minus the page size. Selections from the
 * container's selectable group go through BrowserSelectAction. A card on the current page is
 * passed to OnPageItemSelected, while a card in the left or right stack pages one step instead.
 * Scroll input, the arrow UI and selection changes all end in SetPageStartIndex. It repositions
 * the cards and raises OnChangePageIndex only when the index really changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AltCardBrowser : MonoBehaviour
{
	public delegate void OnChangePageIndexHandler();

	[SerializeField]
	private CardContainer m_container;

	public Action<UISelectable> OnPageItemSelected;

	public OnChangePageIndexHandler OnChangePageIndex;

	public CardContainer Container => m_container;

	public AltCardBrowserLayout Layout => m_container.Layout as AltCardBrowserLayout;

	private void Awake()
	{
		AttachEvents();
	}

	public void AttachEvents()
	{
		Container.OnCardChangedSelectionEvent += OnCardChangedSelection;
		// Assigning the action replaces any select handler set earlier on this group; it does not
		// add to it.
		Container.SelectableGroup.SelectAction = BrowserSelectAction;
		if (Container.SelectableGroup.FallthroughSelectable != null)
		{
			// The fallthrough selectable's own select action is cleared, so selecting it does
			// nothing.
			Container.SelectableGroup.FallthroughSelectable.SelectAction = null;
		}
		Container.SelectableGroup.ScrollAction = OnScrolled;
	}

	public void DetachEvents()
	{
		Container.OnCardChangedSelectionEvent -= OnCardChangedSelection;
		Container.SelectableGroup.SelectAction = null;
		Container.SelectableGroup.ScrollAction = null;
	}

	private void BrowserSelectAction(UISelectable a_selectable)
	{
		Card component = a_selectable.GetComponent<Card>();
		if (component != null)
		{
			// The location comes from the layout, which judges where this card sits within
			// Container.Cards.
			AltCardBrowserLayout.CardLocation cardLocation = Layout.GetCardLocation(component, Container.Cards);
			if (cardLocation == AltCardBrowserLayout.CardLocation.Normal)
			{
				if (OnPageItemSelected != null)
				{
					OnPageItemSelected(a_selectable);
				}
			}
			else if (cardLocation == AltCardBrowserLayout.CardLocation.LeftStack)
			{
				PageLeft();
				// After paging, the hover on the stack card is cleared.
				UISelection.TryClearHover(a_selectable);
			}
			else if (cardLocation == AltCardBrowserLayout.CardLocation.RightStack)
			{
				PageRight();
				UISelection.TryClearHover(a_selectable);
			}
		}
	}

	private void OnCardChangedSelection(CardContainer a_container, UISelectable a_from, UISelectable a_to)
	{
		Card a_card = a_to.GetComponent<Card>();
		if (a_card != null)
		{
			// Centres the page on the newly selected card. With a PageSize of 5, b is floor(2.5) =
			// 2. A card at index 7 then gives a start of 5, so the page shows indices 5 to 9 with
			// the card in the middle; SetPageStartIndex clamps the result.
			int b = Mathf.FloorToInt((float)Layout.PageSize * 0.5f);
			SetPageStartIndex(a_container.Cards.IndexOfRef(a_card) - b);
		}
	}

	private void OnScrolled(UISelectable a_selectable, float a_delta)
	{
		// A positive delta pages left and a negative delta pages right; a delta of zero does
		// nothing.
		if (a_delta > 0f)
		{
			PageLeft();
		}
		else if (a_delta < 0f)
		{
			PageRight();
		}
	}

	private void PageLeft()
	{
		SetPageStartIndex(Layout.PageStartIndex - 1);
	}

	private void PageRight()
	{
		SetPageStartIndex(Layout.PageStartIndex + 1);
	}

	private void SetPageStartIndex(int a_index)
	{
		// With 12 cards and a page size of 5, the maximum is 7, so the last page covers indices 7
		// to 11.
		int maximum = Container.Cards.Count - Layout.PageSize;
		int num = Mathf.Clamp(a_index, 0, maximum);
		if (Layout.PageStartIndex != num)
		{
			Layout.PageStartIndex = num;
			m_container.RepositionCards(0.2f);
			if (OnChangePageIndex != null)
			{
				OnChangePageIndex();
			}
		}
	}

	public void ResetLayout()
	{
		Layout.PageStartIndex = 0;
		// Also zeroes the layout's CardCount, but it neither repositions the cards nor raises
		// OnChangePageIndex.
		Layout.CardCount = 0;
	}

	public List<Card> GetPageCards()
	{
		AltCardBrowserLayout layout = Layout;
		// Below the threshold there is no paging, so Container.Cards is returned whole. Otherwise
		// a new list is built holding the PageSize cards from PageStartIndex onward.
		if (Container.Cards.Count < layout.PageThreshold)
		{
			return Container.Cards;
		}
		List<Card> list = new List<Card>();
		for (int i = layout.PageStartIndex; i < layout.PageStartIndex + layout.PageSize; i++)
		{
			list.Add(Container.Cards[i]);
		}
		return list;
	}

	public void AttachUI(UIAltCardBrowser a_ui)
	{
		// The left and right buttons page on both a select and a press-hold. They reuse
		// OnScrolled, where +1 means left and -1 means right.
		a_ui.Set(this);
		a_ui.Left.SelectAction = OnUILeft;
		a_ui.Left.PressHoldAction = OnUILeft;
		a_ui.Right.SelectAction = OnUIRight;
		a_ui.Right.PressHoldAction = OnUIRight;
	}

	private void OnUILeft(UISelectable a_selectable)
	{
		OnScrolled(null, 1f);
	}

	private void OnUIRight(UISelectable a_selectable)
	{
		OnScrolled(null, -1f);
	}
}
