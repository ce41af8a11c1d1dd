/*
 * Relays between a Mecanim animator and script listeners. State-machine behaviours call the public
 * OnAnimator* methods, which forward to the assigned delegates, and TriggerAnimationEvent passes
 * clip events to OnAnimationEvent unless the source state is tagged "SuppressEvents". Listeners
 * combine with += on the delegate properties, so several subscribers share one chain, and each
 * forwarder skips the call when the chain is empty.
 */
using UnityEngine;

public class AnimatorEvents : MonoBehaviour
{
    public delegate void AnimationEventDelegate(AnimatorEvents a_this, AnimationEvent a_animationEvent);
    public delegate void AnimatorStateDelegate(AnimatorStateInfo a_stateInfo);
    public delegate void AnimatorStateMachineDelegate(int a_stateMachinePathHash);

    /// <summary>
    /// Hashed once for the type, so each event compares an int instead of hashing a string.
    /// </summary>
    private static int m_suppressEventsTagHash = Animator.StringToHash("SuppressEvents");

	private AnimationEventDelegate m_onAnimationEvent;
	public AnimationEventDelegate OnAnimationEvent
	{
		get
		{
			return m_onAnimationEvent;
		}

		set
		{
			m_onAnimationEvent = value;
		}
	}

    public AnimatorStateDelegate OnStateEnter { get; set; }
    public AnimatorStateDelegate OnStateExit { get; set; }
    public AnimatorStateMachineDelegate OnStateMachineEnter { get; set; }
    public AnimatorStateMachineDelegate OnStateMachineExit { get; set; }

    public static AnimatorEvents Get(AnimatorProxy a_animatorProxy)
    {
        return a_animatorProxy.GetAnimatorEvents();
    }

    /// <summary>
    /// A state matches either by tag or by short name, so one string can name a single state or a
    /// tagged group of states. Events fired by legacy animation log an error and return false.
    /// </summary>
    public bool IsEventFromState(string a_state, AnimationEvent a_animationEvent)
    {
        if (a_animationEvent.isFiredByLegacy)
        {
            Debug.LogError("AnimatorEvents does not support legacy animations", this);
            return false;
        }

        int stateHashId = Animator.StringToHash(a_state);
        var stateInfo = a_animationEvent.animatorStateInfo;
        return (stateInfo.tagHash != 0 && stateInfo.tagHash == stateHashId) || (stateInfo.shortNameHash == stateHashId);
    }

    /// <summary>
    /// Returns early for states tagged SuppressEvents, so their clip events reach no listener.
    /// </summary>
    protected void TriggerAnimationEvent(AnimationEvent a_animationEvent)
    {
        if (a_animationEvent.animatorStateInfo.tagHash == m_suppressEventsTagHash)
        {
            return;
        }

		if (m_onAnimationEvent != null)
		{
			m_onAnimationEvent(this, a_animationEvent);
		}
    }

    protected void SurfaceEffect(AnimationEvent a_animationEvent)
    {
    }

    /// <summary>
    /// Called by AnimatorEventsBehaviour. Only the state info is forwarded; the animator and layer
    /// index are dropped.
    /// </summary>
    public void OnAnimatorStateEnter(Animator a_animator, AnimatorStateInfo a_stateInfo, int a_layerIndex)
    {
        if (OnStateEnter != null)
        {
            OnStateEnter(a_stateInfo);
        }
    }

    public void OnAnimatorStateExit(Animator a_animator, AnimatorStateInfo a_stateInfo, int a_layerIndex)
    {
        if (OnStateExit != null)
        {
            OnStateExit(a_stateInfo);
        }
    }

    /// <summary>
    /// Called by AnimatorStateBehaviour with the sub-state-machine path hash.
    /// </summary>
    public void OnAnimatorStateMachineEnter(Animator a_animator, int a_stateMachinePathHash)
    {
        if (OnStateMachineEnter != null)
        {
            OnStateMachineEnter(a_stateMachinePathHash);
        }
    }

    public void OnAnimatorStateMachineExit(Animator a_animator, int a_stateMachinePathHash)
    {
        if (OnStateMachineExit != null)
        {
            OnStateMachineExit(a_stateMachinePathHash);
        }
    }
}
