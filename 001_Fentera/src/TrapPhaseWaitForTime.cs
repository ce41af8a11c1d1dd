/*
 * Pauses the trap's sequence for m_duration seconds; ProcessPhase passes the wait up to Unity.
 */
using System.Collections;
using UnityEngine;

public class TrapPhaseWaitForTime : TrapPhase
{
    [SerializeField]
    private float m_duration;

    protected override IEnumerator Process()
    {
        yield return new WaitForSeconds( m_duration );
    }
}
