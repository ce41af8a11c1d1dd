/*
 * A Trial of String that reports TrialOutcomeString as its outcome type.
 */
using UnityEngine;
using System;

public class TrialString : Trial<String>
{
	public override Type OutcomeType
	{
		get
		{
			return typeof(TrialOutcomeString);
		}
	}
}
