/*
 * Triggers one animation on every target and, when an exit state is named, waits until each target
 * reports leaving that state.
 */
using System.Collections;
using UnityEngine;
using Fentera;

public class TrapPhaseAnimate : TrapPhase
{
    [SerializeField]
    private AnimatorProxy[] m_targets;

    [SerializeField]
    private string m_animation;

    [SerializeField]
    private string m_waitForAnimationExit;

    private int m_completeTarget;

    private int m_complete;

    protected override IEnumerator Process()
    {
        m_complete = 0;
        m_completeTarget = 0;

        foreach (AnimatorProxy animatorProxy in m_targets)
        {
            animatorProxy.Trigger(m_animation);
	        if (!string.IsNullOrEmpty(m_waitForAnimationExit))
	        {
	            // Counts one expected exit per target; with no state named, the count stays 0 and
	            // the phase ends at once.
	            ++m_completeTarget;
	            animatorProxy.SetStateExitedDelegate(m_waitForAnimationExit, OnAnimationExit);
	        }
        }

        // For example, three targets need three OnAnimationExit calls before this loop ends.
        while( m_complete < m_completeTarget )
        {
            yield return null;
        }
    }

    private void OnAnimationExit(AnimatorStateInfo? a_stateInfo)
    {
        ++m_complete; 
    }
}
