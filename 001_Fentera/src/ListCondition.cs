/*
 * Condition that applies a nested condition to each element of a blackboard list, with the element
 * as agent. It passes when any or all elements satisfy it, depending on the chosen mode.
 */
using System.Collections.Generic;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System.Linq;

/// \ingroup editor_nodecanvas_conditionTasks
/// \brief Check if an element for the attached condition
[Category("✫ Blackboard/Lists")]
[Description("Check if an element for the attached condition")]
public class ListCondition<T> : ConditionTask, ITaskHolder where T : class
{
	public enum Mode
	{
		Any,
		All,
	}

	[RequiredField]
	[BlackboardOnly]
	public BBParameter<List<T>> targetList;

	public Mode mode;
	public ConditionTask condition;

	protected override string info
	{
		get
		{
			if (targetList == null)
			{
				return "SELECT LIST";
			}
			return mode + " " + typeof(T) + "s in " + targetList.name + " fulfill condition:\n" + (condition == null ? string.Empty : condition.summaryInfo);
		}
	}

	protected override bool OnCheck()
	{
		// All is true for an empty list and stops at the first failing element. Any is false for
		// an empty list and stops at the first success.
		if (mode == Mode.All)
		{
			return targetList.value.All(obj => condition.CheckCondition(Agent.Make(obj), blackboard, nestedBlackboards));
		}

		if (mode == Mode.Any)
		{
			return targetList.value.Any(obj => condition.CheckCondition(Agent.Make(obj), blackboard, nestedBlackboards));
		}

		return false;
	}

	/// <summary>
	/// Yields the nested condition and then its own tasks.
	/// </summary>
	public System.Collections.Generic.IEnumerable<NodeCanvas.Framework.Task> Tasks
	{
		get
		{
			if (condition != null)
			{
				yield return condition;
				foreach (NodeCanvas.Framework.Task task in NodeCanvas.Framework.Task.GetTasks(condition))
				{
					yield return task;
				}
			}
		}
	}
}
