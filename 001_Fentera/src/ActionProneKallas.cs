using Fentera;

/// <summary>
/// Same escalation as ActionProne, but the navmesh agent stays enabled.
/// </summary>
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
			// Applied on every Process while not completing, so a modifier other than 1 multiplies
			// the duration again each frame.
			float timeMod = CombatManager.Instance.GetProneModifier(disabled.Time);
			if (timeMod != 1.0f)
			{
				controller.Prone = new Disabled
				{
					Time = disabled.Time,
					Duration = disabled.Duration * timeMod,
					Locked = disabled.Locked
				};
			}
		}

		return true;
	}
}
