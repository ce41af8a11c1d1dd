/*
 * Picks a spice's destination as the slot offset from its current grid position by the blackboard
 * direction. For example, position (3,2) with direction (0,1) targets (3,3). Whatever GetSlot
 * returns for that cell is passed on unchanged.
 */
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Spice")]
[Name("Move Spice (Direction)")]
public class MoveSpiceDirectionTask : SpiceMoveTask
{
	[SerializeField, HideInInspector]
	public BBParameter<Vector2> m_direction = new BBParameter<Vector2>();

	protected override string info
	{
		get
		{
			return string.Format("Move Spice {0} {1}", agentInfo, m_direction);
		}
	}
	
	public override MapLayoutSlot GetTargetSlot(Spice a_spice)
	{
		Vector2 targetPosition = a_spice.Slot.GridPosition + (Vector2)m_direction;
		return Map.Instance.MapLayout.GetSlot(targetPosition);
	}
}
