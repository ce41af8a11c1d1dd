/*
 * Generic base that runs on a StatModification agent. It replaces the agent's Diff with the
 * subclass's DoOperation result and ends as a success; with no agent, it ends without change.
 */
using UnityEngine;

using NodeCanvas.Framework;
using ParadoxNotion.Design;

public abstract class SetPlayerStatModification<T> : ModifyNumberAgentTask<StatModification<T>> {

	[SerializeField, HideInInspector]
	public Operation m_operation;
	[SerializeField, HideInInspector]
	public Rounding m_rounding;
	/// <summary>
	/// The modifier is a float for both the int and float subclasses.
	/// </summary>
	[SerializeField, HideInInspector]
	public BBParameter<float> m_modifier = new BBParameter<float>();

	protected abstract T DoOperation(T a_value);

	protected override void OnExecute() {
		if (agentObject != null) {
			agentObject.Diff = Modify(agentObject);
		}
		EndAction(true);
	}

	private T Modify(StatModification<T> a_agent) {
        return DoOperation(a_agent.Diff);
	}
}
