/*
 * Sends the spice to whatever slot the blackboard parameter holds, regardless of the spice's
 * current position. The info string shows the agent and that parameter.
 */
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Spice")]
[Name("Move Spice (Slot)")]
public class MoveSpiceSlotTask : SpiceMoveTask
{
	[SerializeField, HideInInspector]
	public BBParameter<MapLayoutSlot> m_targetSlot = new BBParameter<MapLayoutSlot>();

	protected override string info
	{
		get
		{
			return string.Format("Move Spice {0} to {1}", agentInfo, m_targetSlot);
		}
	}
	
	public override MapLayoutSlot GetTargetSlot(Spice a_spice)
	{
		return m_targetSlot.value;
	}
}
