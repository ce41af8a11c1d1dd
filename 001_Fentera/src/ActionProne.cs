using UnityEngine;
using UnityEngine.AI;
using Fentera;

public class ActionProne : ActionDisabled, IActionProne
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
		get { return true; }
	}

	/// <summary>
	/// Reports prone only while the action is completing.
	/// </summary>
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
			// The modifier scales the duration based on the prone Time value, once per prone value:
			// the scaled value is remembered so it is not scaled again. When it returns 1 the state
			// is left unchanged. Example: a modifier of 1.5 turns a 2 second prone into 3 seconds.
			float timeMod = CombatManager.Instance.GetProneModifier(disabled.Time);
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
