/*
 * Turns the spices a subclass finds for the agent's map layout slot into blackboard links. Every
 * spice joins the target list, and the first one becomes the single target, but only when those
 * parameters are bound and non-null. The action ends in every case.
 */
using NodeCanvas.Framework;
using System.Collections.Generic;
using UnityEngine;

public abstract class FindSpiceTask : ActionTask<MapLayoutSlot> {

	[SerializeField, HideInInspector]
	public BBParameter<SpiceLink> m_target = new BBParameter<SpiceLink>();
	[SerializeField, HideInInspector]
	public BBParameter<List<SpiceLink>> m_targetList = new BBParameter<List<SpiceLink>>();

	protected abstract List<Spice> GetSpices(MapLayoutSlot a_slot);

	protected FindSpiceTask() {
	}

	protected override void OnExecute() {
    base.OnExecute();

    MapLayoutSlot slot = agentObject;
    if (slot != null) {
      List<Spice> spices = GetSpices(slot);
      if (spices.Count > 0) {
        if (!m_targetList.isNone && !m_targetList.isNull) {
          for (int i = 0; i < spices.Count; i++) {
            // The list is appended to and never cleared, so links already in it stay.
            m_targetList.value.Add(new SpiceLink(spices[i]));
          }
        }
        if (!m_target.isNone && !m_target.isNull) {
          m_target.value = new SpiceLink(spices[0]);
        }
      }
    }

    EndAction();
  }
}
