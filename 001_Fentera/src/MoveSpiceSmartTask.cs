/*
 * Chooses where a spice moves among its four orthogonal neighbours. Neighbours that exist and are
 * not blocked are valid, and valid ones not listed as undesirable are good. A random good slot is
 * returned, else a random valid one, else null. Validate adds an error when the blocking list is
 * bound to the blackboard but set to none.
 */
using System.Collections.Generic;
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Spice")]
[Name("Move Spice (Smart)")]
public class MoveSpiceSmartTask : SpiceMoveTask
{
	protected override string info
	{
		get
		{
			return string.Format("Move Spice {0} (Smart)", agentInfo);
		}
	}
	
	public override MapLayoutSlot GetTargetSlot(Spice a_spice)
	{
		Map map = Map.Instance;
		List<Vector2> desiredSlots = new List<Vector2>();
		List<Vector2> validSlots = new List<Vector2>();
		AddValidSlotPosition(validSlots, map.MapLayout, a_spice.Slot.GridPosition + new Vector2(-1, 0));
		AddValidSlotPosition(validSlots, map.MapLayout, a_spice.Slot.GridPosition + new Vector2(0, -1));
		AddValidSlotPosition(validSlots, map.MapLayout, a_spice.Slot.GridPosition + new Vector2(1, 0));
		AddValidSlotPosition(validSlots, map.MapLayout, a_spice.Slot.GridPosition + new Vector2(0, 1));

		List<Vector2> goodSlots = new List<Vector2>();
		for (int i = 0; i < validSlots.Count; i++)
		{
			AddDesiredPosition(goodSlots, validSlots[i]);
		}

		if (goodSlots.Count > 0)
		{
			desiredSlots = goodSlots;
		}
		else if (validSlots.Count > 0)
		{
			desiredSlots = validSlots;
		}

		if (desiredSlots.Count > 0)
		{
			// Random.Range with int bounds excludes the upper bound, so the index is always within
			// the list.
			int randomIndex = Random.Range(0, desiredSlots.Count);
			Vector2 targetPosition = desiredSlots[randomIndex];
			return map.MapLayout.GetSlot(targetPosition);
		}
		else
		{
			return null;
		}
	}

	private void AddValidSlotPosition(List<Vector2> a_validSlots, MapLayout a_mapLayout, Vector2 a_position)
	{
		MapLayoutSlot slot = a_mapLayout.GetSlot(a_position);
		if (slot != null)
		{
			// BLOCKING
			if (!m_blockingCards.useBlackboard || !m_blockingCards.isNone)
			{
				if (m_blockingCards.value != null)
				{
					for (int i = 0; i < m_blockingCards.value.Count; i++)
					{
						Card blockingCard = (m_blockingCards.value[i] != null ? m_blockingCards.value[i].Resolve() : null);
						if (blockingCard == null)
						{
							// Unresolvable entries are logged and skipped, so they block nothing.
							Debug.LogError((node == null ? "" : "Node " + node.ID) + ": MoveSpiceTask m_blockingCards[" + i + "] is null!");
							continue;
						}

						// BLOCKED
						if (slot.TopCard == null)
						{
							return;
						}
						else if (blockingCard.CardData.Id == slot.TopCard.CardData.Id)
						{
							return;
						}
					}
				}
			}

			a_validSlots.Add(a_position);
		}
	}

	private void AddDesiredPosition(List<Vector2> a_desiredSlots, Vector2 a_position)
	{
		if (m_undesirablePositions.value != null)
		{
			for (int i = 0; i < m_undesirablePositions.value.Count; i++)
			{
				Vector2 dPos = m_undesirablePositions.value[i];
				// Coordinates are rounded to ints before comparing, so (2.0, 1.0) and (1.9, 1.1)
				// count as the same cell.
				if (Mathf.RoundToInt(dPos.x) == Mathf.RoundToInt(a_position.x))
				{
					if (Mathf.RoundToInt(m_undesirablePositions.value[i].y) == Mathf.RoundToInt(a_position.y))
					{
						// BAD
						return;
					}
				}
			}
		}

		a_desiredSlots.Add(a_position);
	}

	public override string Validate()
	{
		string errors = base.Validate();
		if (m_blockingCards.useBlackboard && m_blockingCards.isNone)
		{
			errors += '\n';
			errors += (node == null ? "" : "Node " + node.ID) + ": '" + name + "' -> m_blockingCards cannot be isNone!";
		}
		return errors;
	}
}
