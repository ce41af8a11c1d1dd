/*
 * Resolves the agent's spice link and stores the map layout slot the spice belongs to on the
 * blackboard, so later tasks get the slot object itself, then ends.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Spice")]
[Name("Get MapLayoutSlot from Spice")]
public class GetMapLayoutSlotFromSpiceTask : ActionTask<SpiceLink> {

	[SerializeField, HideInInspector]
	public BBParameter<MapLayoutSlot> m_target = new BBParameter<MapLayoutSlot>();

	protected override string info {
		get {
			return string.Format("Get MapLayoutSlot from {0} and store in {1}", agentInfo, m_target);
		}
	}

	protected override void OnExecute() {
		var spice = agentObject.Resolve();
		m_target.value = spice.Slot;
		EndAction();
	}
}
