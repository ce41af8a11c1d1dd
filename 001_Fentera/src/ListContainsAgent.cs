using System.Collections.Generic;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

/// \ingroup editor_nodecanvas_conditionTasks
/// \brief Check if the agent is contained in the target list
[Category("✫ Blackboard/Lists")]
[Description("Check if the agent is contained in the target list")]
public class ListContainsAgent<T> : ConditionTask where T : class
{
	[SerializeField, HideInInspector]
	public BBParameter<List<T>> m_targetList = null;

	protected override string info
	{
		get
		{
			return m_targetList + " contains " + agent;
		}
	}

	/// <summary>
	/// An agent that is not a T becomes null after the cast, so the result then depends on whether
	/// the list holds a null entry.
	/// </summary>
	protected override bool OnCheck()
	{
		return m_targetList.value.Contains(agent.Object as T);
	}
}
