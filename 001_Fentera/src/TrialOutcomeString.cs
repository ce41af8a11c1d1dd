/*
 * A trial outcome whose Input is a string, with no added members.
 */
using UnityEngine;

public class TrialOutcomeString : TrialOutcome<string>
{
}
