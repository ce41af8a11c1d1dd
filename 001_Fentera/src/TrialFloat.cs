/*
 * A trial with a float output whose outcomes must be exactly TrialOutcomeFloat.
 */
using System;
using UnityEngine;

public class TrialFloat : Trial<float>
{
	#region Data
	public override Type OutcomeType { get { return typeof(TrialOutcomeFloat); } }
	#endregion
}
