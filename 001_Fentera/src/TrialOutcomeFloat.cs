/*
 * A trial outcome whose Input is a float, with no added members.
 */
using UnityEngine;

public class TrialOutcomeFloat : TrialOutcome<float>
{
}
