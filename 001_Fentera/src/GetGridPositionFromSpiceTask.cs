/*
 * Resolves the agent's spice link and writes the grid position of the slot holding that spice into
 * a blackboard Vector2, then ends.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Spice")]
[Name("Get Position from Spice")]
public class GetGridPositionFromSpiceTask : ActionTask<SpiceLink> {

	[SerializeField, HideInInspector]
	public BBParameter<Vector2> m_target = new BBParameter<Vector2>();

	protected override string info {
		get {
			return string.Format("Get Position from {0} and store in {1}", agentInfo, m_target);
		}
	}

	protected override void OnExecute() {
		var spice = agentObject.Resolve();
		m_target.value = spice.Slot.GridPosition;
		EndAction();
	}
}
