/*
 * Conditions on stat modifications given as agent. Three of them compare the modification's Diff
 * with a blackboard number using greater-or-equal or less-or-equal, reading Diff as an int, a
 * float or the Value of a ModifiableFloat. Source instead hands the modification's source, when it
 * is a Unity Component, to a nested condition and returns that result.
 */
using System;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

/// \ingroup editor_nodecanvas_conditionTasks
[Category("PlayerStatModification")]
[Name("Diff (Int)")]
public class ConditionTaskPlayerStatModDiffInt : ConditionTask<StatModification<int>>
{
	public enum CheckType
	{
		GreaterEqual,
		LessEqual,
	}

	[SerializeField, HideInInspector]
	public CheckType m_checkType = CheckType.GreaterEqual;

	[SerializeField, HideInInspector]
	public BBParameter<int> m_value = new BBParameter<int>();

	/// <summary>
	/// Both operators include equality, so a diff of 3 against a value of 3 passes either way.
	/// </summary>
	protected override bool OnCheck()
	{
		int diff = agentObject.Diff;
		int value = m_value.value;
		switch(m_checkType)
		{
			case CheckType.GreaterEqual:
			{
				return diff >= value;
			}
			case CheckType.LessEqual:
			{
				return diff <= value;
			}
			// Reached only by an enum value outside the two named members, such as one cast from
			// an integer.
			default:
			{
				throw new NotSupportedException(); 
			}
		}
	}
}

/// \ingroup editor_nodecanvas_conditionTasks
[Category("PlayerStatModification")]
[Name("Diff (Float)")]
public class ConditionTaskPlayerStatModDiffFloat : ConditionTask<StatModification<float>>
{
	public enum CheckType
	{
		GreaterEqual,
		LessEqual,
	}

	[SerializeField, HideInInspector]
	public CheckType m_checkType = CheckType.GreaterEqual;

	[SerializeField, HideInInspector]
	public BBParameter<float> m_value = new BBParameter<float>();

	protected override bool OnCheck()
	{
		float diff = agentObject.Diff;
		float value = m_value.value;
		switch (m_checkType)
		{
			case CheckType.GreaterEqual:
			{
				return diff >= value;
			}
			case CheckType.LessEqual:
			{
				return diff <= value;
			}
			default:
			{
				throw new NotSupportedException();
			}
		}
	}
}

/// \ingroup editor_nodecanvas_conditionTasks
[Category("PlayerStatModification")]
[Name("Diff (Modifiable Float)")]
public class ConditionTaskPlayerStatModDiffModifiableFloat : ConditionTask<StatModification<ModifiableFloat>>
{
	public enum CheckType
	{
		GreaterEqual,
		LessEqual,
	}

	[SerializeField, HideInInspector]
	public CheckType m_checkType = CheckType.GreaterEqual;

	[SerializeField, HideInInspector]
	public BBParameter<float> m_value = new BBParameter<float>();

	protected override bool OnCheck()
	{
		// Compares the modifiable value's Value as read at check time.
		float diff = agentObject.Diff.Value;
		float value = m_value.value;
		switch (m_checkType)
		{
			case CheckType.GreaterEqual:
			{
				return diff >= value;
			}
			case CheckType.LessEqual:
			{
				return diff <= value;
			}
			default:
			{
				throw new NotSupportedException();
			}
		}
	}
}

/// \ingroup editor_nodecanvas_conditionTasks
[Category("PlayerStatModification")]
[Name("Source")]
public class ConditionTaskPlayerStatModSource: ConditionTask<StatModification>, ITaskHolder
{
	[SerializeField, HideInInspector]
	public ConditionTask m_condition = null;

	protected override bool OnCheck()
	{
		// Without a nested condition the check fails rather than passing.
		if (m_condition == null)
		{
			return false;
		}

		// The 'as' cast yields null for a source that is not a Component, so such sources fail
		// too.
		var component = agentObject.Source as Component;
		if (component == null)
		{
			return false;
		}

		return m_condition.CheckCondition(Agent.Make(component), blackboard, nestedBlackboards);
	}

	/// <summary>
	/// Yields the nested condition and then its nested tasks, or nothing when it is unset.
	/// </summary>
	public System.Collections.Generic.IEnumerable<NodeCanvas.Framework.Task> Tasks
	{
		get
		{
			if (m_condition != null)
			{
				yield return m_condition;
				foreach(NodeCanvas.Framework.Task task in NodeCanvas.Framework.Task.GetTasks(m_condition))
				{
					yield return task;
				}
			}
		}
	}
}
