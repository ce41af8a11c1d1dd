/*
 * Scene prop for a token node that carries a node index and a separate animation transform, and
 * can play an animation and wait for it to finish.
 */
using System.Collections;
using UnityEngine;
using Vexe.Runtime.Types;

public class TokenNode : AnimatedProp
{
	[SerializeField]
	private Transform m_AnimationTransform;

	private int m_nodeIndex;

	public Transform AnimationTransform {
		get { return m_AnimationTransform; }
	}

	public int NodeIndex {
		get { return m_nodeIndex; }
		set { m_nodeIndex = value; }
	}

	public IEnumerator PlayAnimationAndWait(string a_animationName, AnimatorEvents.AnimationEventDelegate a_onAnimationEvent = null)
	{
		AnimatedProp.AnimationMecanimHelper helper = PlayAnimation(a_animationName, a_onAnimationEvent);
		// Polls the helper once per frame, so this only waits when it is run as a coroutine or
		// yielded from one.
		while(!helper.Completed)
		{
			yield return null;
		}
	}
}
