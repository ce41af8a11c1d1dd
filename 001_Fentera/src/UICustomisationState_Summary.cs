/*
 * Customisation state that lists the slots. On entry it enables each slot's selectable, collider
 * and select action, makes the first slot the default of a locked group, and binds the nav bar's
 * F3 button to finish customisation. Selecting a slot stores it as the active slot and switches to
 * the carousel state. On exit the slots are disabled, and the selection and the F3 button are
 * cleared.
 */
using System.Linq;
using UnityEngine;

public class UICustomisationState_Summary : UICustomisationState
{
	[SerializeField]
	private StringLink m_playButtonText;

	protected override void TransitionIn()
	{
		UISelection.UnlockGroup(base.UICustomisation.SelectableGroup);
		// Selection is unlocked and blocked while the state transitions in. OnEnter later sets and
		// locks the group.
		UISelection.BlockSelection(base.UICustomisation.SelectableGroup);
		base.TransitionIn();
	}

	protected override void OnEnter()
	{
		base.OnEnter();
		UISelectableGroup selectableGroup = base.UICustomisation.SelectableGroup;
		selectableGroup.SelectAction = null;
		foreach (UICustomisationSlot slot in base.UICustomisation.Slots)
		{
			// Each delegate captures its own slot through this local.
			UICustomisationSlot selectedSlot = slot;
			selectedSlot.Selectable.enabled = true;
			selectedSlot.Selectable.SelectAction = delegate
			{
				OnSlotSelected(selectedSlot);
			};
			selectedSlot.Selectable.CancelAction = null;
			selectedSlot.Selectable.OnHoverEvent += OnSlotHovered;
			selectedSlot.Selectable.GetComponent<BoxCollider>().enabled = true;
		}
		selectableGroup.FallthroughSelectable.SelectAction = null;
		selectableGroup.FallthroughSelectable.CancelAction = null;
		// First() throws when there are no slots, so at least one slot is required.
		UISelectable defaultSelectable = base.UICustomisation.Slots.First().Selectable;
		selectableGroup.DefaultSelectable = defaultSelectable;
		UISelection.UnlockGroup(selectableGroup);
		if (UISelection.TrySetGroup(selectableGroup))
		{
			UISelection.LockGroup(selectableGroup);
		}
		SelectionNavBar primaryNavBar = UI2D.Instance.PrimaryNavBar;
		primaryNavBar.SetF3Button(new NavBarButton.Data
		{
			Action = OnCompletePress,
			Text = m_playButtonText
		});
	}

	protected override void OnExit()
	{
		base.OnExit();
		UISelectableGroup selectableGroup = base.UICustomisation.SelectableGroup;
		selectableGroup.FallthroughSelectable.CancelAction = null;
		foreach (UICustomisationSlot slot in base.UICustomisation.Slots)
		{
			UICustomisationSlot selectedSlot = slot;
			selectedSlot.Selectable.enabled = false;
			selectedSlot.Selectable.SelectAction = null;
			selectedSlot.Selectable.OnHoverEvent -= OnSlotHovered;
			selectedSlot.Selectable.GetComponent<BoxCollider>().enabled = false;
		}
		UISelection.UnlockGroup(base.UICustomisation.SelectableGroup);
		UISelection.TryClearGroup(base.UICustomisation.SelectableGroup);
		UISelection.TryClearHover(base.UICustomisation.SelectableGroup);
		UI2D.Instance.PrimaryNavBar.ClearF3Button();
	}

	private void OnCompletePress(UISelectable a_selection)
	{
		TryStartGame();
	}

	private void TryStartGame()
	{
		// Selection is released, cleared and blocked, and the F3 button removed, before completion
		// is triggered.
		UISelection.UnlockGroup(base.UICustomisation.SelectableGroup);
		UISelection.TryClearGroup(base.UICustomisation.SelectableGroup);
		UISelection.TryClearHover(base.UICustomisation.SelectableGroup);
		UISelection.BlockSelection(base.UICustomisation.SelectableGroup);
		SelectionNavBar primaryNavBar = UI2D.Instance.PrimaryNavBar;
		primaryNavBar.ClearF3Button();
		base.UICustomisation.TriggerCustomisationComplete();
	}

	private void OnSlotSelected(UICustomisationSlot a_slot)
	{
		// ActiveSlot is set before the switch because the carousel state reads it on entry.
		base.UICustomisation.ActiveSlot = a_slot;
		base.UICustomisation.SetActiveState<UICustomisationState_ChooseCarousel>();
	}

	private void OnSlotHovered(UISelectable a_selectable, bool a_hovered)
	{
	}
}
