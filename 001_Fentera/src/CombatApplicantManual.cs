/*
 * Makes Apply and Revert public so that other code can apply and revert effects on demand.
 */
using UnityEngine;

public class CombatApplicantManual : CombatApplicant {

	public new void Apply(CombatTarget a_target, Transform a_origin)
	{
		base.Apply(a_target, a_origin);
	}

	public new void Revert(CombatTarget a_target)
	{
		base.Revert(a_target);
	}
}
