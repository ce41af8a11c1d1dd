/*
 * Keeps the actor prone for a long locked stretch: Begin sets a locked prone with a duration of
 * 100, the navmesh stays enabled, and the disabled-state conditions always pass.
 */
using UnityEngine;
using UnityEngine.AI;
using Fentera;

public class ActionProneForever : ActionDisabled, IActionProne
{
	protected override string StartEffect
	{
		get { return "prone_start"; }
	}

	protected override string StopEffect
	{
		get { return "prone_stop"; }
	}

	protected override bool DisableNavMesh
	{
		get { return false; }
	}

	public bool IsProne
	{
		get { return false; }
	}

	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}
		
		// Long prone time
		Controller.Prone = new Disabled { Time = 0f, Duration = 100f, Locked = true };

		return true;
	}

	protected override bool CheckDisabledConditions()
	{
		return true;
	}
}
