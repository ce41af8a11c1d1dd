/*
 * Integer counterpart of the float modifier: it reads the agent's int, applies the chosen
 * operation with the blackboard modifier and writes the result back. It then ends with success
 * whether or not an agent was bound. There is no rounding step.
 */
using System;
using Fentera;
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using UnityEngine;

[Name("Modify Int Agent")]
[Category("Modifiers")]
public class ModifyIntAgentTask : ModifyNumberAgentTask<IntAgent>
{
	[SerializeField, HideInInspector]
	public Operation m_operation = default(Operation);
	[SerializeField, HideInInspector]
	public BBParameter<int> m_modifier = new BBParameter<int>();

	protected override void OnExecute()
	{
		if (agentObject != null)
		{
			agentObject.Set(Modify(agentObject));
		}
		EndAction(true);
	}

	private int Modify(IntAgent a_agent)
	{
		int inValue = a_agent.Get();
		int modifier = m_modifier.value;
		switch (m_operation)
		{
			case Operation.Set:
				inValue = m_modifier;
				break;
			case Operation.Multiply:
				inValue *= m_modifier;
				break;
			case Operation.Add:
				inValue += modifier;
				break;
			case Operation.Subtract:
				inValue -= modifier;
				break;
			case Operation.Min:
				inValue = Mathf.Min(inValue, modifier);
				break;
			case Operation.Max:
				inValue = Mathf.Max(inValue, modifier);
				break;
			// Ratios are whole-number multipliers here: value 10 with modifier 2 gives 10 + 20 =
			// 30 for AddRatio and 10 - 20 = -10 for SubtractRatio.
			case Operation.AddRatio:
				inValue += inValue * modifier;
				break;
			case Operation.SubtractRatio:
				inValue -= inValue * modifier;
				break;
			default:
				throw new NotSupportedException();
		}

		return inValue;
	}
}
