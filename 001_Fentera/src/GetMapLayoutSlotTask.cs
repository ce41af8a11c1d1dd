/*
 * Picks one map layout slot at random from those that pass the optional nested condition, passing
 * each slot to it as the agent, and stores that slot on the blackboard. With no condition, every
 * slot of the map is a candidate.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using System.Collections.Generic;
using UnityEngine;

[Name("Get MapLayoutSlot")]
[Category("Map")]
public class GetMapLayoutSlotTask : ActionTask, ITaskAssignable<ConditionTask>, ITaskHolder {

	[SerializeField, HideInInspector]
	public global::NodeCanvas.Framework.ConditionTask m_condition;

	[SerializeField, HideInInspector]
	public BBParameter<MapLayoutSlot> m_mapLayoutSlot = new BBParameter<MapLayoutSlot>();

	protected override string info {
		get {
			string info = "Get MapLayoutSlot";
			if (m_condition != null) {
				info += "\n" + m_condition.summaryInfo;
			}
			return info;
		}
	}

	protected override void OnExecute() {
		var map = Map.Instance;
		if (map != null) {
			var slots = new List<MapLayoutSlot>();
			for (int i = 0; i < map.MapLayout.Slots.Count; ++i) {
				var slot = map.MapLayout.Slots[i];
				if (m_condition == null || m_condition.CheckCondition(NodeCanvas.Framework.Agent.Make(slot), blackboard, nestedBlackboards) == true) {
					slots.Add(slot);
				}
			}
			// If no slot qualifies or no map exists, the previous blackboard value stays.
			if (slots.Count > 0) {
				var index = UnityEngine.Random.Range(0, slots.Count);
				m_mapLayoutSlot.value = slots[index];
			}
		}
		EndAction();
	}

	public global::NodeCanvas.Framework.Task task {
		get { return m_condition; }
		// Assigning a task that is not a ConditionTask throws an invalid cast exception.
		set { m_condition = (ConditionTask)value; }
	}

	public IEnumerable<global::NodeCanvas.Framework.Task> Tasks {
		get {
			if (m_condition != null) {
				yield return m_condition;

				// The nested condition is listed before its own subtasks.
				foreach (var task in global::NodeCanvas.Framework.Task.GetTasks(m_condition)) {
					yield return task;
				}
			}
		}
	}
}
