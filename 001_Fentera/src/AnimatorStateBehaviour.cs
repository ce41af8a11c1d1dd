/*
 * Forwards sub-state-machine enter and exit callbacks, with the path hash, to the AnimatorEvents
 * on the animating object. Any OnStateMachineExit listener, such as AnimationMecanimHelper,
 * receives nothing unless this behaviour is on the state machine. The lookup is cached after the
 * first call even if it found nothing.
 */
using UnityEngine;

public class AnimatorStateBehaviour : StateMachineBehaviour
{
    private AnimatorEvents m_animatorEvents;
    private bool m_cached;

    public override void OnStateMachineEnter(Animator a_animator, int a_stateMachinePathHash)
    {
        if (!m_cached)
        {
            CacheAnimatorEvents(a_animator);
        }

        if (!ReferenceEquals(m_animatorEvents, null))
        {
            m_animatorEvents.OnAnimatorStateMachineEnter(a_animator, a_stateMachinePathHash);
        }
    }

    public override void OnStateMachineExit(Animator a_animator, int a_stateMachinePathHash)
    {
        if (!m_cached)
        {
            CacheAnimatorEvents(a_animator);
        }

        if (!ReferenceEquals(m_animatorEvents, null))
        {
            m_animatorEvents.OnAnimatorStateMachineExit(a_animator, a_stateMachinePathHash);
        }
    }

    private void CacheAnimatorEvents(Animator a_animator)
    {
        m_animatorEvents = a_animator.GetComponent<AnimatorEvents>();
        m_cached = true;
    }
}
