/*
 * Applies or reverts a CombatApplicantManual as one step of the trap sequence and finishes
 * immediately.
 */
using System.Collections;
using UnityEngine;

public class TrapPhaseCombatApplicant : TrapPhase
{
    [SerializeField]
    private CombatApplicantManual m_combatApplicant;

    [SerializeField]
    private Operation m_operation;

    protected override IEnumerator Process()
    {
        switch (m_operation)
        {
            case Operation.Apply:
                // Apply also passes this phase's transform, while Revert takes only the target.
                m_combatApplicant.Apply( m_combatApplicant.GetTarget(null), transform );
                break;

            case Operation.Revert:
                m_combatApplicant.Revert( m_combatApplicant.GetTarget(null) );
                break;

            default:
                // Any value other than Apply or Revert throws.
                throw new System.NotSupportedException();
        }

        yield break;
    }

    public enum Operation
    {
        Apply,
        Revert
    }
}
