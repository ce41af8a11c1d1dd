/*
 * Rolls an actor out of prone sideways, away from its attacker. Begin clears prone, picks a side
 * and animation, records the start point and stops the navmesh agent. Process then moves the actor
 * along a curve over a fixed number of 30 fps frames through NavMeshAgent.Move, and exiting the
 * roll-to-idle state calls Complete.
 */
using UnityEngine;
using UnityEngine.AI;
using Fentera;

public class ActionProneRoll : Action
{
	[SerializeField] private int m_rollStartFrame;
	[SerializeField] private string m_rollAnimationLeft = "ProneRollLeft";
	[SerializeField] private string m_rollAnimationRight = "ProneRollRight";
	[SerializeField] private string m_rollAnimationExit = "ProneRoll_To_Idle";
	[SerializeField] private AnimationCurve m_rollCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
	[SerializeField] private int m_rollFrames = 20;
	[SerializeField] private float m_rollDistance = 1.5f;
	[SerializeField] private float m_rollDirectionTolerance = 0.3f;

	private Vector3 m_origin;
	private Vector3 m_direction;
	private float m_moving;

	private AIController Controller
	{
		get { return Actor.GetComponent<AIController>(); }
	}

	private AnimatorProxy Animator
	{
		get { return Controller.Animator; }
	}

	private NavMeshAgent NavMeshAgent
	{
		get { return Actor.GetComponent<NavMeshAgent>(); }
	}

	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}

		// Clear prone status
		StimulusProneRoll stimulus = Actor.ActiveStimulus as StimulusProneRoll;
		Controller.Prone = null; // Force clear regardless of lock

		// Determine direction
		Transform transform = Actor.transform;

		Vector3 left = transform.right;
		Vector3 right = -left;

		// The coin flip decides whether the actor's own right or its negation counts as left, and
		// pairs the animation names to match.
		string animationLeft = m_rollAnimationRight;
		string animationRight = m_rollAnimationLeft;
		if (Random.Range(0, 2) == 1)
		{
			right = transform.right;
			left = -right;

			animationLeft = m_rollAnimationLeft;
			animationRight = m_rollAnimationRight;
		}

		string animationName = string.Empty;
		// This is the dot product of the attacker's facing with left. Facing along left gives 1
		// and rolls left, and facing straight against it gives -1 and rolls right; with the
		// default tolerance, any value above -0.3 still picks left.
		if (Vector3.Dot(stimulus.Attacker.transform.forward, left) > -m_rollDirectionTolerance)
		{
			m_direction = left;
			animationName = animationLeft;
		}
		else
		{
			m_direction = right;
			animationName = animationRight;
		}

		// Record origin
		m_origin = transform.position;
		// Movement starts m_rollStartFrame frames after now, so Process holds the actor at the
		// origin until then.
		m_moving = Time.time + (m_rollStartFrame / 30.0f);

		// Move along navmesh
		NavMeshAgent navMeshAgent = NavMeshAgent;
		navMeshAgent.SetDestination(m_origin);
		navMeshAgent.isStopped = true;

		AnimatorProxy animator = Animator;
		animator.Trigger(animationName);
		
		animator.SetStateExitedDelegate(m_rollAnimationExit, OnAnimationExit);

		return true;
	}

	public override bool Process()
	{
		if (!base.Process())
		{
			return false;
		}

		NavMeshAgent navMeshAgent = NavMeshAgent;

		float duration = m_rollFrames / 30.0f;
		// For example 20 frames last 0.667 s; 0.333 s in gives 0.5, which the default linear curve
		// maps to 0.5 of the 1.5 distance, placing the actor 0.75 units along the direction.
		float percent = Mathf.Clamp01((Time.time - m_moving) / duration);

		float curveValue = m_rollCurve.Evaluate(percent);
		Vector3 position = m_origin + (m_direction * (curveValue * m_rollDistance));
		Vector3 velocity = position - Actor.transform.position;
		navMeshAgent.Move(velocity);

		return true;
	}

	public override void Complete()
	{
		AnimatorProxy animator = Animator;
		animator.SetStateExitedDelegate(m_rollAnimationExit, null);
		animator.ResetTrigger(m_rollAnimationRight);
		animator.ResetTrigger(m_rollAnimationLeft);

		base.Complete();
	}

	private void OnAnimationExit(AnimatorStateInfo? a_stateInfo)
	{
		Complete();
	}
}
