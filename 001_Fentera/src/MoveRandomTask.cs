/*
 * Moves the player counter to a map slot once the base setup coroutine has finished. The target is
 * the blackboard slot if one is set, else the slot whose top card is the linked card, else a
 * random reachable slot. Spices on the target run first and may stop the move. Otherwise the map's
 * previous and current slots are updated, and the counter travels or moves without travelling. The
 * new top card can then be written back to the blackboard.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using UnityEngine;

[Name("Move to Random Slot")]
[Category("Map")]
public class MoveRandomTask : ObservableTask
{
	[SerializeField, HideInInspector]
	public BBParameter<MapLayoutSlot> m_bbTargetSlot;
	[SerializeField, HideInInspector]
	public BBParameter<CardLink> m_bbTargetCard;
	[SerializeField, HideInInspector]
	public BBParameter<CardLink> m_bbNewCard;
	[SerializeField, HideInInspector]
	public bool m_dontTravel = false;

	public override ICameraProperties Camera
	{
		get
		{
			return CardCamera.Instance.MapCamera;
		}
	}
	protected override Menu Menu
	{
		get
		{
			return null;
		}
	}

	protected override IEnumerator Setup()
	{
		yield return StartCoroutine(base.Setup());
		TryMovePlayer();
	}

	private void TryMovePlayer()
	{
		MapLayoutSlot targetSlot = null;
		if (m_bbTargetSlot != null && m_bbTargetSlot.value != null)
		{
			targetSlot = m_bbTargetSlot.value;
		}
		else if (m_bbTargetCard != null && m_bbTargetCard.value != null)
		{
			var slots = Map.Instance.MapLayout.Slots;
			for (int i = 0; i < slots.Count; i++)
			{
				var slot = slots[i];
				if (slot.Cards.Count > 0)
				{
					Card card = slot.TopCard;
					// The comparison is by reference to the resolved card, so only the first slot
					// whose top card is that exact object matches. If none matches, targetSlot
					// stays null and the action ends.
					if (card == m_bbTargetCard.value.Resolve())
					{
						targetSlot = slot;
						break;
					}
				}
			}
		}
		else
		{
			targetSlot = GetSlot();
		}

		if (targetSlot != null)
		{
			if (targetSlot.Spices.Count > 0)
			{
				List<Spice> activeSpices = targetSlot.GetSpices();
				targetSlot.ApplySpices(activeSpices, 
					(bool c) =>
					{
						OnApplySpices(c, targetSlot);
					}, 
					() =>
					{
						OnApplySpices(false, null);
					}
				);
			}
			else
			{
				OnApplySpices(true, targetSlot);
			}
		}
		else
		{
			EndAction(true);
		}
	}

	private void OnApplySpices(bool a_continue, MapLayoutSlot a_slot)
	{
		if (a_continue)
		{
			Map map = Map.Instance;
			map.PreviousSlot = map.LastSelectedSlot;
			map.LastSelectedSlot = a_slot;

			if (m_dontTravel)
			{
				// The trailing false is passed through to MoveTo. Completion follows the same path
				// as TravelTo.
				map.PlayerCounter.MoveTo(a_slot, 
					() =>
					{
						OnTravelComplete(a_slot);
					},
					false
				);
			}
			else
			{
				map.PlayerCounter.TravelTo(a_slot, 
					() =>
					{
						OnTravelComplete(a_slot);
					}
				);
			}
		}
		else
		{
			EndAction(true);
		}
	}

	private void OnTravelComplete(MapLayoutSlot a_slot)
	{
		if (m_bbNewCard != null)
		{
			m_bbNewCard.value = new CardLink(a_slot.TopCard);
		}
		a_slot.UpdateSlot();
		Map.Instance.SelectableGroup.AddToHistory(a_slot.Selectable);
		EndAction(true);
	}

	private MapLayoutSlot GetSlot()
	{
		Map map = Map.Instance;
		// Prefers incomplete slots other than the current one; if there are none, it falls back to
		// any other actionable slot.
		List<MapLayoutSlot> slotList = map.MapLayout.ActionableSlots
			.Where(s => !s.IsComplete)
			.Where(s => s != map.LastSelectedSlot)
			.ToList();
		if (slotList.Count <= 0)
		{
			slotList = map.MapLayout.ActionableSlots
				.Where(s => s != map.LastSelectedSlot)
				.ToList();
		}

		// Get rid of slots that we can't travel to.
		for (int i = slotList.Count - 1; i >= 0; i--)
		{
			SimplePath path = Map.Instance.FindPath(map.LastSelectedSlot.SimplePathNode, slotList[i].SimplePathNode);
			if (!path.Successful)
			{
				slotList.RemoveAt(i);
			}
		}

		if (slotList.Count == 0)
		{
			return null;
		}
		return slotList[Random.Range(0, slotList.Count)];
	}
}
