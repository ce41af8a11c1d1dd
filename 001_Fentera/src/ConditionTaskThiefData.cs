/*
 * Condition on a thief agent that reads its takings and passes if any configured check holds. The
 * checks are a nested card condition on the equipment card and integer comparisons on gold and
 * food. Unset checks are skipped, so with none set the result is false. The nested card condition
 * is exposed through Tasks so that it and its own sub-tasks can be reached as children.
 */
using System;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Name("Thief Data")]
public class ConditionTaskThiefData : ConditionTask<ThiefDataAgent>, ITaskHolder
{
	/// <summary>
	/// Pairs a comparison operator with a blackboard integer; with a greater-or-equal operator and
	/// 10, a value of 12 passes.
	/// </summary>
	[Serializable]
	public class CheckInt
	{
		public ParadoxNotion.CompareMethod checkType;
		public BBParameter<int> compareTo = new BBParameter<int>();

		public string GetInfo(string a_name)
		{
			return a_name + ParadoxNotion.OperationTools.GetCompareString(checkType) + compareTo;
		}

		public bool OnCheck(int a_value)
		{
			return ParadoxNotion.OperationTools.Compare(a_value, compareTo.value, checkType);
		}
	}

	[SerializeField, HideInInspector]
	public ConditionTaskCard m_equipmentCardCondition = null;

	[SerializeField, HideInInspector, IncludeParseVariables]
	public CheckInt m_goldCondition = null;

	[SerializeField, HideInInspector, IncludeParseVariables]
	public CheckInt m_foodCondition = null;

	protected override string info
	{
		get
		{
			string text = "Check Thief Takings";

			if (m_equipmentCardCondition != null)
			{
				text += "\nEquipment: " + m_equipmentCardCondition.summaryInfo;
			}

			if (m_goldCondition != null)
			{
				text += "\n" + m_goldCondition.GetInfo("Gold");
			}

			if (m_foodCondition != null)
			{
				text += "\n" + m_foodCondition.GetInfo("Food");
			}

			return text;
		}
	}

	/// <summary>
	/// Checks run in the order equipment, gold, food, and return on the first that passes.
	/// </summary>
	protected override bool OnCheck()
	{
		ThiefDataAgent thiefAgent = agentObject;
		if (thiefAgent != null)
		{
			CombatObjectiveThief.ThiefData data = thiefAgent.Get();
			if (m_equipmentCardCondition != null)
			{
				if (m_equipmentCardCondition.CheckCondition(Agent.Make(data.EquipmentCard), blackboard, nestedBlackboards))
				{
					return true;
				}
			}

			if (m_goldCondition != null)
			{
				if (m_goldCondition.OnCheck(data.Gold))
				{
					return true;
				}
			}

			if (m_foodCondition != null)
			{
				if (m_foodCondition.OnCheck(data.Food))
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Yields the equipment condition followed by its nested tasks, or nothing when it is unset.
	/// </summary>
	public System.Collections.Generic.IEnumerable<NodeCanvas.Framework.Task> Tasks
	{
		get
		{
			if (m_equipmentCardCondition != null)
			{
				yield return m_equipmentCardCondition;
				foreach (NodeCanvas.Framework.Task task in NodeCanvas.Framework.Task.GetTasks(m_equipmentCardCondition))
				{
					yield return task;
				}
			}
		}
	}
}
