/*
 * Conditions that test a map layout slot given as agent. Column, Row and Steps compare it with the
 * map's last selected slot, which they read through the shared Slot property. Is Exit, Position
 * and Position Areas test the slot's own place on the grid. Spice matches the slot's spices
 * against a linked prefab, and Top Card passes the slot's top card to a nested condition.
 */
using System;
using System.Collections.Generic;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

/// \ingroup editor_nodecanvas_conditionTasks
public abstract class ConditionTaskMapLayoutSlot : ConditionTask<MapLayoutSlot>
{
	/// <summary>
	/// Active slot for comparisons: the map's last selected slot, or null when no map instance
	/// exists.
	/// </summary>
	protected MapLayoutSlot Slot
	{
		get
		{
			var map = Map.Instance;
			if (map == null)
			{
				return null;
			}
			return map.LastSelectedSlot;
		}
	}
}

/// \ingroup editor_nodecanvas_conditionTasks
[Name("Column")]
[Category("MapLayoutSlot")]
public class ConditionTaskMapLayoutSlotColumn : ConditionTaskMapLayoutSlot
{
	protected override string info
	{
		get
		{
			return "MapLayoutSlot exists in the same column as the active one";
		}
	}

	/// <summary>
	/// Rounds the y grid coordinate of both slots before comparing, so (3, 2.4) and (1, 1.6) both
	/// give 2 and match. With no selected slot the result is false.
	/// </summary>
	protected override bool OnCheck()
	{
		var slot = Slot;
		if (slot == null)
		{
			return false;
		}

		int slotColumn = Mathf.RoundToInt(agentObject.GridPosition.y);
		int mySlotRow = Mathf.RoundToInt(slot.GridPosition.y);

		return (slotColumn == mySlotRow);
	}
}

/// \ingroup editor_nodecanvas_conditionTasks
[Name("Is Exit")]
[Category("MapLayoutSlot")]
public class ConditionTaskMapLayoutSlotIsExit: ConditionTaskMapLayoutSlot
{
	protected override bool OnCheck()
	{
		var slot = agentObject;
		if (slot == null)
		{
			return false;
		}

		// Passes only when the agent is the layout's exit slot.
		return (Map.Instance.MapLayout.ExitSlot == slot);
	}
}

/// \ingroup editor_nodecanvas_conditionTasks
[Name("Position")]
[Category("MapLayoutSlot")]
public class ConditionTaskMapLayoutSlotPosition: ConditionTaskMapLayoutSlot
{
	[SerializeField, HideInInspector]
	public BBParameter<Vector2> m_position = null;

	protected override string info
	{
		get
		{
			return "MapLayoutSlot exists in position";
		}
	}

	protected override bool OnCheck()
	{
		var slot = agentObject;
		if (slot == null)
		{
			return false;
		}

		// An unset or None-bound position never matches.
		if (m_position == null || m_position.isNone)
		{
			return false;
		}

		return slot.GridPosition == m_position;
	}
}

/// \ingroup editor_nodecanvas_conditionTasks
[Name("Position Areas")]
[Category("MapLayoutSlot")]
public class ConditionTaskMapLayoutSlotPositionAreas : ConditionTaskMapLayoutSlot
{
	[SerializeField, HideInInspector]
	public BBParameter<List<Vector2>> m_positionAreas = null;

	protected override string info
	{
		get
		{
			return "MapLayoutSlot exists in the list of position areas";
		}
	}

	protected override bool OnCheck()
	{
		var slot = agentObject;
		if (slot == null)
		{
			return false;
		}

		if (m_positionAreas == null || m_positionAreas.isNone || m_positionAreas.value == null)
		{
			return false;
		}

		// Consecutive entries form overlapping pairs, so [a, b, c] tests the areas (a, b) and (b,
		// c). A list with fewer than two entries tests nothing and returns false.
		for(int i = 0; i < m_positionAreas.value.Count - 1; i++)
		{
			Vector2 gridPos0 = m_positionAreas.value[i];
			Vector2 gridPos1 = m_positionAreas.value[i + 1];
			bool inArea = slot.IsInArea(gridPos0, gridPos1);
			if(slot.IsInArea(gridPos0, gridPos1))
			{
				return true;
			}
		}

		return false;
	}
}

/// \ingroup editor_nodecanvas_conditionTasks
[Name("Row")]
[Category("MapLayoutSlot")]
public class ConditionTaskMapLayoutSlotRow : ConditionTaskMapLayoutSlot
{
	protected override string info
	{
		get
		{
			return "MapLayoutSlot exists in the same row as the active one";
		}
	}

	protected override bool OnCheck()
	{
		var slot = Slot;
		if (slot == null)
		{
			return false;
		}

		// Same as Column, but on the rounded x coordinate.
		int slotRow = Mathf.RoundToInt(agentObject.GridPosition.x);
		int mySlotRow = Mathf.RoundToInt(slot.GridPosition.x);

		return (slotRow == mySlotRow);
	}
}

/// \ingroup editor_nodecanvas_conditionTasks
[Name("Spice")]
[Category("MapLayoutSlot")]
public class ConditionTaskMapLayoutSlotSpice : ConditionTaskMapLayoutSlot, ITaskHolderProxy
{
	[SerializeField, HideInInspector]
	public SpiceLink m_spicePrefab = new SpiceLink();

	protected override string info
	{
		get
		{
			Spice spice = m_spicePrefab.Resolve();
			return "map slot has " + (spice != null ? spice.name : "?") + " spice";
		}
	}

	protected override bool OnCheck()
	{
		if (agentObject != null)
		{
			Spice spicePrefab = m_spicePrefab.Resolve();
			// An unresolved prefab stops the loop at once; spices match by Id, not by instance.
			for (int i = 0; spicePrefab != null && i < agentObject.Spices.Count; i++)
			{
				Spice spice = agentObject.Spices[i];
				if (spice.Id == spicePrefab.Id)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Exposes the resolved spice prefab as a task holder so its tasks can be reached, and yields
	/// nothing when the link does not resolve.
	/// </summary>
	public IEnumerable<ITaskHolder> GetTaskHolders()
	{
		var spicePrefab = m_spicePrefab.Resolve();
		if (spicePrefab != null)
		{
			yield return spicePrefab;
		}
	}
}

/// \ingroup editor_nodecanvas_conditionTasks
[Name("Steps")]
[Category("MapLayoutSlot")]
public class ConditionTaskMapLayoutSlotSteps : ConditionTaskMapLayoutSlot
{
	[SerializeField, HideInInspector]
	public BBParameter<int> m_minSteps = null;

	[SerializeField, HideInInspector]
	public BBParameter<int> m_maxSteps = 5;

	protected override string info
	{
		get
		{
			return "MapLayoutSlot is between " + m_minSteps + " and " + m_maxSteps + " of the active one";
		}
	}

	protected override bool OnCheck()
	{
		var primedSlot = Slot;
		if (primedSlot == null)
		{
			return false;
		}

		// Path distance from the selected slot to the agent slot. The range is inclusive, so with
		// min 1 and max 5 a distance of 5 passes.
		int steps = Map.Instance.FindPath(primedSlot.SimplePathNode, agentObject.SimplePathNode).Distance;

		return ((steps >= m_minSteps) && (steps <= m_maxSteps));
	}
}

/// \ingroup editor_nodecanvas_conditionTasks
[Name("Top Card")]
[Category("MapLayoutSlot")]
public class ConditionTaskMapLayoutSlotTopCard : ConditionTaskMapLayoutSlot, ITaskAssignable<ConditionTask>, ITaskHolder
{
	[SerializeField, HideInInspector]
	public ConditionTask m_condition = null;

	protected override string info
	{
		get
		{
			string ret = "MapLayoutSlot's Top Card";

			if (m_condition != null)
			{
				ret += "\n<i>" + GetConditionInfo(m_condition) + "</i>";
			}

			return ret;
		}
	}

	protected override bool OnCheck()
	{
		var slot = agentObject;
		if (slot == null)
		{
			return false;
		}

		// With no nested condition, any non-null slot passes.
		if (m_condition == null)
		{
			return true;
		}

		// The nested condition runs with the top card as its agent but uses this task's
		// blackboards.
		return m_condition.CheckCondition(Agent.Make(slot.TopCard), blackboard, nestedBlackboards);
	}

	/// <summary>
	/// Builds the summary text by walking condition lists recursively and keeping only card
	/// conditions' summaries, one per line. Other condition types add nothing.
	/// </summary>
	private string GetConditionInfo(ConditionTask a_condition)
	{
		string ret = string.Empty;
		if (a_condition != null)
		{
			ConditionList conditionList = a_condition as ConditionList;
			if (conditionList != null)
			{
				foreach (var conditionInList in conditionList.conditions)
				{
					if (string.IsNullOrEmpty(ret))
					{
						ret = GetConditionInfo(conditionInList);
					}
					else
					{
						ret += ("\n" + GetConditionInfo(conditionInList));
					}
				}
			}

			ConditionTaskCard cardCondition = a_condition as ConditionTaskCard;
			if (cardCondition != null)
			{
				string cardInfo = cardCondition.summaryInfo;
				if (!string.IsNullOrEmpty(cardInfo))
				{
					if (string.IsNullOrEmpty(ret))
					{
						ret = cardInfo;
					}
					else
					{
						ret += ("\n" + cardInfo);
					}
				}
			}
		}
		// Turns each doubled line break into a single one.
		return ret.Replace("\n\n", "\n");
	}

	/// <summary>
	/// Assigns the nested condition through ITaskAssignable. The setter's cast throws
	/// InvalidCastException for a task that is not a ConditionTask.
	/// </summary>
	public Task task
	{
		get
		{
			return m_condition;
		}
		set
		{
			m_condition = (ConditionTask)value;
		}
	}

	/// <summary>
	/// Yields the nested condition and then its own tasks, or nothing when it is unset.
	/// </summary>
	public System.Collections.Generic.IEnumerable<NodeCanvas.Framework.Task> Tasks
	{
		get
		{
			if (m_condition != null)
			{
				yield return m_condition;
				foreach (NodeCanvas.Framework.Task task in NodeCanvas.Framework.Task.GetTasks(m_condition))
				{
					yield return task;
				}
			}
		}
	}
}
