/*
 * A trial outcome whose Input is an int, with no added members.
 */
using UnityEngine;

public class TrialOutcomeInt : TrialOutcome<int>
{
}
