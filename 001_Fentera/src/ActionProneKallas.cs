/*
 * Prone state that leaves the navmesh enabled. While not yet completing, a non-player actor's
 * prone duration is scaled by the combat manager's modifier for that prone's Time.
 */
using Fentera;

public class ActionProneKallas : ActionDisabled, IActionProne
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
		get { return IsCompleting; }
	}

	private Disabled? m_scaledProne;

	public override bool Process()
	{
		if (!base.Process())
		{
			return false;
		}

		if (!IsCompleting && Targetable.Team != TeamType.Player)
		{
			Controller controller = Controller;

			// Determine escalating prone amounts
			Disabled disabled = controller.Prone.Value;
			// Applied once per prone value; the scaled value is remembered so it is not scaled again.
			float timeMod = CombatManager.Instance.GetProneModifier(disabled.Time);
			// Comparing with the remembered value stops rescaling; for example a modifier of 2
			// turns 1.5 into 3, and on the next frame the stored 3 matches, so it stays 3.
			if (timeMod != 1.0f && !disabled.Equals(m_scaledProne))
			{
				Disabled scaled = new Disabled
				{
					Time = disabled.Time,
					Duration = disabled.Duration * timeMod,
					Locked = disabled.Locked
				};
				controller.Prone = scaled;
				m_scaledProne = scaled;
			}
		}

		return true;
	}
}
