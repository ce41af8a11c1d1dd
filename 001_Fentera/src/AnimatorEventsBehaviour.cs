/*
 * Forwards the enter and exit callbacks of the animator states it sits on to the AnimatorEvents
 * component of the animating object. The component lookup runs once and is cached even when it
 * finds nothing, so a missing component is not searched for again. ReferenceEquals bypasses
 * Unity's overloaded null comparison.
 */
using UnityEngine;

public class AnimatorEventsBehaviour : StateMachineBehaviour
{
    private AnimatorEvents m_animatorEvents;
    private bool m_cached;

    public override void OnStateEnter(Animator a_animator, AnimatorStateInfo a_stateInfo, int a_layerIndex)
    {
        if (!m_cached)
        {
            CacheAnimatorEvents(a_animator);
        }

        if (!ReferenceEquals(m_animatorEvents, null))
        {
            m_animatorEvents.OnAnimatorStateEnter(a_animator, a_stateInfo, a_layerIndex);
        }
    }

    public override void OnStateExit(Animator a_animator, AnimatorStateInfo a_stateInfo, int a_layerIndex)
    {
        if (!m_cached)
        {
            CacheAnimatorEvents(a_animator);
        }

        if (!ReferenceEquals(m_animatorEvents, null))
        {
            m_animatorEvents.OnAnimatorStateExit(a_animator, a_stateInfo, a_layerIndex);
        }
    }

    private void CacheAnimatorEvents(Animator a_animator)
    {
        m_animatorEvents = a_animator.GetComponent<AnimatorEvents>();
        m_cached = true;
    }
}
