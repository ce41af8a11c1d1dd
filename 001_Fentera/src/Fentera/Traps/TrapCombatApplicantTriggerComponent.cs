/*
 * Turns on a CombatApplicantTrigger, found on this object or a parent, when the trap sends its
 * trigger message, and turns it off again when the trap's cycle completes. Each switch is logged
 * with the applicant as the log context.
 */
using UnityEngine;

namespace Fentera.Traps
{
	/// <summary>
	/// Component used to control CombatApplicantTrigger via a TrapComponents.
	/// </summary>
	public class TrapCombatApplicantTriggerComponent : TrapComponentBase
	{
		private CombatApplicantTrigger CombatApplicant
		{
			get { return GetComponent<CombatApplicantTrigger>() ?? ObjectUtils.GetParent<CombatApplicantTrigger>(transform.parent); }
		}

		public override void OnTrigger()
		{
			CombatApplicantTrigger combatApplicant = CombatApplicant;
			Debug.Log("OnTrigger " + combatApplicant, combatApplicant);
			combatApplicant.ApplyToTargets = true;
		}

		public override void OnCycleComplete()
		{
			CombatApplicantTrigger combatApplicant = CombatApplicant;
			Debug.Log("OnCycleComplete " + combatApplicant, combatApplicant);
			combatApplicant.ApplyToTargets = false;
		}
	}
}
