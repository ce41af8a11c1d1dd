/*
 * Holds the trap's sequence until a breakable's Destroyable is dead, checking once per frame.
 */
using System.Collections;
using UnityEngine;

public class TrapPhaseWaitForBreakable : TrapPhase
{
    [SerializeField]
    private Breakable m_breakable;

    private Destroyable m_destroyable;

    private bool m_triggered;

    protected override void Awake()
    {
        base.Awake();
        m_destroyable = m_breakable.Destroyable;
    }

    protected override IEnumerator Process()
    {
        // Once this phase has passed, m_triggered keeps the loop running on every later run.
        while (!m_destroyable.IsDead || m_triggered)
        {
            yield return null;
        }
        m_triggered = true;
    }
}
