/*
 * Loadout state for choosing equipment for the active inventory slot. TransitionIn pushes the
 * other slots back, expands the active one, hooks card selection, hover and cancel, and moves UI
 * selection into the slot's card group; TransitionOut unhooks these. Picking a card hands it to
 * the loadout with Back as the callback, and Back or cancel pops this state off the state machine.
 * Hovering offers an inspect button, and Inspect zooms the card until OnInspectCancel restores the
 * menu and selection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIBossLoadoutState_SelectEquipment : UIBossLoadoutState
{
	[SerializeField]
	private StringLink m_inspectButtonText;

	[SerializeField]
	private PanelAlphaTween m_inventorySummaryTween;

	[SerializeField]
	private HoverCardTraitSummary m_traitSummary;

	protected override void TransitionIn()
	{
		UIInventorySlot activeSlot = Loadout.ActiveSlot;
		using (IEnumerator<UIInventorySlot> enumerator = Loadout.Slots.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				UIInventorySlot current = enumerator.Current;
				if (current != activeSlot)
				{
					current.PushBack();
				}
			}
		}
		// TransitionOut clears this event by assigning null, not by removing OnCardSelected.
		activeSlot.Expand();
		activeSlot.Browser.OnPageItemSelected += OnCardSelected;
		Loadout.SelectableGroup.CancelAction = delegate
		{
			Back(false);
		};
		UISelectableGroup selectableGroup = activeSlot.Container.SelectableGroup;
		// The first card becomes the default selection, so the slot's container must hold at least
		// one card.
		selectableGroup.DefaultSelectable = activeSlot.Container.Cards[0].Selectable;
		selectableGroup.OnChildHoveredEvent += OnCardHovered;
		selectableGroup.enabled = true;
		// The group is unlocked before it is cleared and set as the current group, and locked
		// again only afterwards, with the loadout's group as the second argument.
		UISelection.UnlockGroup(selectableGroup);
		UISelection.TryClearGroup(selectableGroup);
		UISelection.TrySetGroup(selectableGroup);
		UISelection.LockGroup(selectableGroup, Loadout.SelectableGroup);
		m_inventorySummaryTween.Show();
		base.TransitionIn();
	}

	protected override void TransitionOut()
	{
		Loadout.ActiveSlot.Browser.OnPageItemSelected = null;
		Loadout.SelectableGroup.CancelAction = null;
		UISelectableGroup selectableGroup = Loadout.ActiveSlot.Container.SelectableGroup;
		selectableGroup.OnChildHoveredEvent -= OnCardHovered;
		selectableGroup.enabled = false;
		m_inventorySummaryTween.SnapHide();
		base.TransitionOut();
	}

	private void OnCardSelected(UISelectable a_selectable)
	{
		EquipmentCard component = a_selectable.GetComponent<EquipmentCard>();
		// Back is the completion callback; it pops the state whatever the equipped flag says.
		Loadout.LoadoutEquipment(component, Back);
	}

	private void Back(bool a_equipped)
	{
		m_traitSummary.Transition.SetAutoHide(true);
		Loadout.StateMachine.Pop();
	}

	private void OnCardHovered(UISelectableGroup a_group, UISelectable a_selectable, bool a_hovered)
	{
		// Hovering a non-fallthrough selectable offers the inspect button; unhovering or a
		// fallthrough clears it and hides the trait summary.
		if (a_hovered && !a_selectable.IsFallthrough)
		{
			NavBarButton.Data a_buttonData = new NavBarButton.Data();
			a_buttonData.Action = Inspect;
			a_buttonData.Text = m_inspectButtonText;
			a_buttonData.AlternateInputButton = InputButton.Inspect;
			NavBarButton.Data data = a_buttonData;
			Loadout.NavBar.SetF2Button(data);
			UIInventorySlot activeSlot = Loadout.ActiveSlot;
			Card component = a_selectable.GetComponent<Card>();
			// The trait summary appears only for a seen card whose location is not Browser.
			if (activeSlot.Browser.Layout.GetCardLocation(component, activeSlot.Container.Cards) != ActiveCardLocation.Browser && Card.IsSeen(component, ProfileManager.Instance.Profile))
			{
				m_traitSummary.Set(a_selectable.GetComponent<Card>());
				m_traitSummary.Transition.SetAutoShow();
			}
			else
			{
				m_traitSummary.Transition.SetAutoHide(true);
			}
		}
		else
		{
			Loadout.NavBar.ClearF2Button();
			m_traitSummary.Transition.SetAutoHide(true);
		}
	}

	private void Inspect(UISelectable a_selectable)
	{
		Card card = a_selectable.GetComponent<Card>();
		// The selectable may be a container rather than a card; its first card is then inspected,
		// and an empty container does nothing.
		if (card == null)
		{
			CardContainer component = a_selectable.GetComponent<CardContainer>();
			if (component.Cards.Count == 0)
			{
				return;
			}
			card = component.Cards[0];
		}
		MenuManager.Instance.Push(Loadout.InspectMenu);
		UI2D.Instance.PrimaryNavBar.ClearF2Button();
		CardZoom.ZoomData a_data = default(CardZoom.ZoomData);
		a_data.Card = card;
		a_data.CancelAction = OnInspectCancel;
		a_data.CancelText = Loadout.SelectableGroup.CancelContextText;
		a_data.Position = CardZoom.PositionType.FarLeft;
		a_data.InfoPanel = Loadout.InspectCardInfoPanel;
		a_data.LayoutPrefab = Loadout.ZoomLayoutPrefab;
		CardZoom.ZoomData a_data2 = a_data;
		// Selection is blocked on the inspected selectable while the zoom is up; OnInspectCancel
		// later puts hover back on the card.
		UISelection.BlockSelection(a_selectable);
		UI3D.Instance.CardZoom.Zoom(a_data2);
	}

	private void OnInspectCancel(Card a_card)
	{
		MenuManager.Instance.Pop(Loadout.InspectMenu.Priority);
		a_card.Back();
		UIInventorySlot activeSlot = Loadout.ActiveSlot;
		if (activeSlot != null)
		{
			activeSlot.Container.RepositionCards();
		}
		// The loadout's group is unlocked so selection can move into the card's container group,
		// then locked again and the inspected card is hovered.
		UISelection.UnlockHoveredObject(Loadout.SelectableGroup);
		UISelection.UnlockGroup(Loadout.SelectableGroup);
		UISelection.TrySetGroup(a_card.Container.SelectableGroup);
		UISelection.LockGroup(Loadout.SelectableGroup, Loadout.SelectableGroup);
		UISelection.TryHover(a_card.Selectable);
	}
}
