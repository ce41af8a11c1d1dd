/*
 * Drives an actor's escape through an exit portal. Begin finds the encounter's first exit-trigger
 * objective that has a completion trigger, plays the configured animation, and hooks animation
 * events and root-motion deltas. Process then turns the actor in place toward that trigger until
 * it is within 5 degrees. Meanwhile OnDeltaMove lets root motion through only when it does not
 * take the actor horizontally farther from the trigger. A "close_portal" event from the animation
 * stops the Portal on the trigger, and Complete unhooks both handlers; Check makes the action
 * available only while such an objective exists.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;
using System.Linq;
using Fentera;

public class ActionPortalEscape : Action, IActionCondition, IActionLevelOut
{
	[SerializeField] private string m_animation;
	
	[SerializeField] private float m_rotationRate = 90.0f;

	private NavMeshAgent m_navMeshAgent;
	/// <summary>
	/// Time at which turning stops. Begin sets it far ahead and Process sets it to now once
	/// aligned, so rotation ends for good after the first alignment.
	/// </summary>
	private float m_turnEnd;

	private ExitTrigger m_exitTrigger;
	private Controller m_controller;
	/// <summary>
	/// Smallest horizontal squared distance to the trigger seen so far, compared against squared
	/// distances in OnDeltaMove.
	/// </summary>
	private float m_previousDistanceToPortal;

	protected override void Start()
	{
		base.Start();

		m_controller = Actor.GetComponent<Controller>();
		m_navMeshAgent = Actor.GetComponent<NavMeshAgent>();
	}

	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}

		// OfType skips any objective that is not a CombatObjectiveExitTrigger; Check uses "as" and
		// only counts matching objectives.
		CombatObjectiveExitTrigger validExitTrigger = CombatEncounter.Instance.GetData().Objectives.OfType<CombatObjectiveExitTrigger>().FirstOrDefault(o => o.CompletionTrigger != null);
		if (validExitTrigger != null)
		{
			AnimatorProxy animatorProxy = m_controller.Animator;
			animatorProxy.Trigger(m_animation);

			AnimatorEvents animatorEvents = AnimatorEvents.Get(animatorProxy);
			animatorEvents.OnAnimationEvent += OnAnimationEvent;

			AnimatorMove animatorMove = animatorProxy.Animator.GetComponent<AnimatorMove>();
			animatorMove.OnMove += OnDeltaMove;

			m_exitTrigger = validExitTrigger.CompletionTrigger;

			m_navMeshAgent.isStopped = true;

			// This far-future value keeps Process turning until the 5 degree snap below replaces
			// it.
			m_turnEnd = Time.time + 10000.0f;

			// This is compared with squared distances, so 10000 equals 100 units and root motion
			// starting farther away than that is not applied.
			m_previousDistanceToPortal = 10000.0f;
		}

		return true;
	}
	
	public override bool Process()
	{
		if (!base.Process())
		{
			return false;
		}

		if (Time.time > m_turnEnd)
		{
			return true;
		}

		Transform targetTransform = ActorTransform;

		Vector3 targetForward = m_exitTrigger.transform.position - targetTransform.position;
		targetForward.y = 0.0f;
		targetForward.Normalize();

		if (targetForward.sqrMagnitude > 0.0f)
		{
			Quaternion targetRotation = Quaternion.LookRotation(targetForward);
			Quaternion rotation = targetTransform.rotation;

			// Degrees to turn this frame; for example 90 per second at 0.02 s per frame turns 1.8
			// degrees.
			float step = m_rotationRate * Time.deltaTime;
			if (step != 0.0f)
			{
				targetTransform.rotation = Quaternion.RotateTowards(rotation, targetRotation, step);
				if (Quaternion.Angle(targetTransform.rotation, targetRotation) < 5.0f)
				{
					targetTransform.rotation = targetRotation;
					m_turnEnd = Time.time;
				}
			}
		}

		return true;
	}

	public override void Complete()
	{
		base.Complete();

		AnimatorProxy animatorProxy = m_controller.Animator;
		animatorProxy.ResetTrigger(m_animation);

		AnimatorEvents animatorEvents = AnimatorEvents.Get(animatorProxy);
		animatorEvents.OnAnimationEvent -= OnAnimationEvent;

		AnimatorMove animatorMove = animatorProxy.Animator.GetComponent<AnimatorMove>();
		animatorMove.OnMove -= OnDeltaMove;
	}

	private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
	{
		if (!a_animatorEvents.IsEventFromState(m_animation, a_animationEvent))
		{
			return;
		}

		switch (a_animationEvent.stringParameter)
		{
			case "close_portal":
				Portal portal = m_exitTrigger.GetComponent<Portal>();
				if (portal != null)
				{
					portal.Stop();
				}
				break;
		}
	}

	public int CheckCost
	{
		get { return 2; }
	}

	public bool Check()
	{
		CombatEncounter combatEncounter = CombatEncounter.Instance;
		if (combatEncounter == null)
		{
			return false;
		}

		CombatEncounter.Data combatData = combatEncounter.GetData();
		if (combatData != null)
		{
			List<CombatObjective> objectives = combatData.Objectives;
			for (int objectiveIndex = 0; objectiveIndex < objectives.Count; ++objectiveIndex)
			{
				CombatObjective objective = objectives[objectiveIndex];
				var exitTriggerObjective = objective as CombatObjectiveExitTrigger;
				if (exitTriggerObjective != null && exitTriggerObjective.CompletionTrigger != null)
				{
					return true;
				}
			}
		}

		return false;
	}
	
	private void OnDeltaMove(Vector3 a_deltaPosition, Quaternion a_deltaRotation)
	{
		if (m_exitTrigger == null)
		{
			return;
		}

		Vector3 newPosition = m_controller.transform.position + a_deltaPosition;
		Vector3 newDirection = (m_exitTrigger.transform.position - newPosition);
		newDirection.y = 0.0f;

		float sqrMagnitude = newDirection.sqrMagnitude;
		// Root motion steps that would move away from the trigger are dropped, so the actor can
		// only close in or hold its distance.
		if (sqrMagnitude > m_previousDistanceToPortal)
		{
			return;
		}
		m_previousDistanceToPortal = sqrMagnitude;

		m_controller.transform.position = newPosition;
	}
}
