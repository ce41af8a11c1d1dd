/*
 * Graph action that clamps an integer blackboard value in place to the range m_min to m_max and
 * ends; value 12 with min 0 and max 10 becomes 10.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("✫ Blackboard")]
[Name("Clamp Int")]
public class ClampIntTask : ActionTask
{
	[SerializeField, HideInInspector]
	public BBParameter<int> m_value = new BBParameter<int>();
	[SerializeField, HideInInspector]
	public BBParameter<int> m_min = new BBParameter<int>();
	[SerializeField, HideInInspector]
	public BBParameter<int> m_max = new BBParameter<int>();

	public ClampIntTask()
		: base()
	{
	}

	#region Division: Methods
	protected override void OnExecute()
	{
		m_value.value = Mathf.Clamp(m_value.value, m_min.value, m_max.value);
		EndAction();
	}
	#endregion //Methods
}
