/*
 * Sets a CombatApplicantTrigger's ApplyToTargets flag to m_enabled and finishes in the same frame.
 */
using System.Collections;
using UnityEngine;

public class TrapPhaseTrigger : TrapPhase
{
    [SerializeField]
    private CombatApplicantTrigger m_trigger;

    [SerializeField]
    private bool m_enabled;

    protected override IEnumerator Process()
    {
        m_trigger.ApplyToTargets = m_enabled;
        yield break;
    }
}
