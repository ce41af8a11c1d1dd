/*
 * Rolls a whole number from 1 to 100 into a blackboard int and ends at once. A positive debug
 * cheat value replaces the roll.
 */
using UnityEngine;
using ParadoxNotion;
using ParadoxNotion.Design;
using NodeCanvas.Framework;

[Name("Roll D100")]
public class RollD100Task : ActionTask {

	[SerializeField, HideInInspector]
	public BBParameter<int> m_result = new BBParameter<int>();

	protected override void OnExecute() {
		// Unity's int Range excludes its upper bound, so 101 yields 1 through 100.
		int rolled = Random.Range(1, 101);

		if (DebugMenu_Cheats.D100 > 0) {
			rolled = DebugMenu_Cheats.D100;
		}

		m_result.value = rolled;
		EndAction();
	}

	protected override string info {
		get {
			return "Roll D100\ninto <" + m_result.name + ">";
		}
	}
}
