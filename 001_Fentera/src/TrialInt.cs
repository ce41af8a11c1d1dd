/*
 * A trial with an int output whose outcomes must be exactly TrialOutcomeInt.
 */
using System;
using UnityEngine;

public class TrialInt : Trial<int>
{
	#region Data
	public override Type OutcomeType { get { return typeof(TrialOutcomeInt); } }
	#endregion
}
