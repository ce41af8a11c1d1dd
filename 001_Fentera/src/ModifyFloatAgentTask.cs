/*
 * Reads the agent's float, combines it with the blackboard modifier using the chosen operation,
 * rounds the result by the chosen mode and writes it back to the same agent. OnExecute drives
 * Modify, which hands its result to Round. The action ends with success whether or not an agent
 * was bound; with no agent nothing is changed.
 */
using System;
using Fentera;
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using UnityEngine;

[Name("Modify Float Agent")]
[Category("Modifiers")]
public class ModifyFloatAgentTask : ModifyNumberAgentTask<FloatAgent>
{
	[SerializeField, HideInInspector]
	public Operation m_operation = default(Operation);
	[SerializeField, HideInInspector]
	public Rounding m_rounding = default(Rounding);
	[SerializeField, HideInInspector]
	public BBParameter<float> m_modifier = new BBParameter<float>();

	protected override void OnExecute()
	{
		if (agentObject != null)
		{
			agentObject.Set(Modify(agentObject));
		}
		// Runs even without an agent, so the action always reports success.
		EndAction(true);
	}

	/// <summary>
	/// Worked example: value 10 with modifier 0.25 under AddRatio gives 10 + 10 * 0.25 = 12.5,
	/// which Floor turns into 12. An Operation value outside the listed cases throws
	/// NotSupportedException.
	/// </summary>
	private float Modify(FloatAgent a_agent)
	{
		float inValue = a_agent.Get();
		float modifier = m_modifier.value;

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
			case Operation.AddRatio:
				inValue += inValue * modifier;
				break;
			case Operation.SubtractRatio:
				inValue -= inValue * modifier;
				break;
			default:
				throw new NotSupportedException();
		}

		return Round(inValue);
	}

	private float Round(float a_value)
	{
		switch (m_rounding)
		{
			case Rounding.None:
			{
				return a_value;
			}
			case Rounding.Floor:
			{
				return Mathf.Floor(a_value);
			}
			case Rounding.Ceiling:
			{
				return Mathf.Ceil(a_value);
			}
			case Rounding.Round:
			{
				return Mathf.Round(a_value);
			}
			default:
			{
				throw new NotSupportedException();
			}
		}
	}
}
