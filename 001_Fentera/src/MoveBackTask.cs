/*
 * Moves the player back off the current map slot to a neighbour. It collects the four orthogonal
 * neighbours that hold cards and prefers the slot visited before the current one. Failing that, it
 * picks at random among neighbours whose top card is not in the blocking list, then among all
 * neighbours. The chosen slot's spices run first. If they allow the move, the map's previous and
 * current slots are updated, the player counter travels there, and the slot is refreshed and added
 * to selection history before the action ends.
 */
using System.Collections.Generic;
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using ParadoxNotion.Design;
using UnityEngine;

[Name("Move Back")]
[Category("Map")]
public class MoveBackTask : ActionTask
{
	[SerializeField, HideInInspector]
	public BBParameter<List<CardLink>> m_blockingCards;

	protected override void OnExecute()
	{
		MapLayoutSlot lastSelectedSlot = Map.Instance.LastSelectedSlot;
		MapLayout mapLayout = Map.Instance.MapLayout;
		List<MapLayoutSlot> potentialSlots = new List<MapLayoutSlot>();

		// Vector2.right and Vector2.up each step one grid cell. A slot counts only if GetSlot
		// finds it and it holds at least one card.
		MapLayoutSlot rightSlot = mapLayout.GetSlot(lastSelectedSlot.GridPosition + Vector2.right);
		if (rightSlot != null && rightSlot.Cards.Count > 0)
		{
			potentialSlots.Add(rightSlot);
		}

		MapLayoutSlot leftSlot = mapLayout.GetSlot(lastSelectedSlot.GridPosition - Vector2.right);
		if (leftSlot != null && leftSlot.Cards.Count > 0)
		{
			potentialSlots.Add(leftSlot);
		}

		MapLayoutSlot upSlot = mapLayout.GetSlot(lastSelectedSlot.GridPosition + Vector2.up);
		if (upSlot != null && upSlot.Cards.Count > 0)
		{
			potentialSlots.Add(upSlot);
		}

		MapLayoutSlot downSlot = mapLayout.GetSlot(lastSelectedSlot.GridPosition - Vector2.up);
		if (downSlot != null && downSlot.Cards.Count > 0)
		{
			potentialSlots.Add(downSlot);
		}

		MapLayoutSlot previousSlot = Map.Instance.PreviousSlot;

		// prefer the previous slot if it is adjacent
		if (previousSlot != null && potentialSlots.ContainsRef(previousSlot))
		{
			TryMovePlayer(previousSlot);
		}
		else
		{
			// BLOCK
			if (!m_blockingCards.isNone && !m_blockingCards.isNull)
			{
				// A slot is kept when its top card's Id matches none of the listed cards. For
				// example, with neighbours A and B and B's card listed, only A is kept.
				List<MapLayoutSlot> unblockedSlots = new List<MapLayoutSlot>();
				for (int i = 0; i < potentialSlots.Count; i++)
				{
					bool blocked = true;
					MapLayoutSlot potentialSlot = potentialSlots[i];
					for (int j = 0; j < m_blockingCards.value.Count; j++)
					{
						if (potentialSlot.TopCard.CardData.Id == m_blockingCards.value[j].Resolve().CardData.Id)
						{
							blocked = false;
							break;
						}
					}
					if (blocked)
					{
						unblockedSlots.Add(potentialSlot);
					}
				}

				if (unblockedSlots.Count > 0)
				{
					previousSlot = unblockedSlots[Random.Range(0, unblockedSlots.Count)];
					TryMovePlayer(previousSlot);
					return;
				}
			}

			// Fallback used when every neighbour was filtered out or the list is unset. With no
			// neighbours at all, the move targets the stored previous slot, or the current slot
			// itself when there is none.
			if (potentialSlots.Count > 0)
			{
				previousSlot = potentialSlots[Random.Range(0, potentialSlots.Count)];
			}
			else if (previousSlot == null)
			{
				previousSlot = lastSelectedSlot;
			}
			TryMovePlayer(previousSlot);
		}
	}
	
	private void TryMovePlayer(MapLayoutSlot a_slot)
	{
		if (a_slot.Spices.Count > 0)
		{
			List<Spice> activeSpices = a_slot.GetSpices();
			a_slot.ApplySpices(activeSpices, 
				(bool c) =>
				{
					OnApplySpices(c, a_slot);
				}, 
				() =>
				{
					OnApplySpices(false, null);
				}
			);
		}
		else
		{
			OnApplySpices(true, a_slot);
		}
	}

	private void OnApplySpices(bool a_continue, MapLayoutSlot a_slot)
	{
		if (a_continue)
		{
			Map map = Map.Instance;
			map.PreviousSlot = map.LastSelectedSlot;
			map.LastSelectedSlot = a_slot;

			map.PlayerCounter.TravelTo(a_slot, 
				() =>
				{
					OnTravelComplete(a_slot);
				}
			);
		}
		else
		{
			EndAction(true);
		}
	}

	private void OnTravelComplete(MapLayoutSlot a_slot)
	{
		a_slot.UpdateSlot();
		Map.Instance.SelectableGroup.AddToHistory(a_slot.Selectable);
		EndAction(true);
	}
}
