/*
 * Copies a blackboard float into a blackboard int; the C# cast truncates toward zero, so 2.9
 * becomes 2 and -2.9 becomes -2.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("✫ Blackboard")]
[Name("Float to Int")]
public class FloatToIntTask : ActionTask {

	[SerializeField, HideInInspector]
	public BBParameter<float> m_source = new BBParameter<float>();
	[SerializeField, HideInInspector]
	public BBParameter<int> m_target = new BBParameter<int>();

	protected override void OnExecute() {
		m_target.value = (int)m_source.value;
		EndAction();
	}
}
