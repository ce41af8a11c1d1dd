/*
 * Runs a summon animation that leads to a portal being opened. Check picks a random portal
 * transform near the actor, which ActionPortalGoblin reads through PortalTransform. Begin plays
 * the animation and listens for its events, and leaving the animation state calls Complete.
 * Animation events toggle the horn attach node and post a custom stimulus on "hit".
 */
using UnityEngine;
using System.Collections.Generic;
using Fentera;

public class ActionPortalSummonGoblin : Action, IActionCondition
{
	[SerializeField] private string m_animation = "Summon";
	[SerializeField] private Vector2 m_range = new Vector2(5, 15); // min & max distance
	[SerializeField] private string m_hornAttach = "horn_hand";

	/// <summary>
	/// Count of summons in progress across all instances; Begin increments it, Complete decrements
	/// it, and Check refuses while it is non-zero.
	/// </summary>
	private static int Summoning;

	private Transform m_portalTransform;
	public Transform PortalTransform
	{
		get { return m_portalTransform; }
	}

	private AIController Controller
	{
		get { return Actor.GetComponent<AIController>(); }
	}

	private AnimatorProxy Animator
	{
		get { return Controller.Animator; }
	}

	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}

		AnimatorProxy animator = Animator;
		animator.Trigger(m_animation);
		animator.SetStateExitedDelegate(m_animation, OnAnimationExit);

		AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
		animatorEvents.OnAnimationEvent += OnAnimationEvent;

		++Summoning;

		return true;
	}

	public override void Complete()
	{
		// Hides the horn in case the animation ends before its horn_off event.
		OnHornOff();

		AnimatorProxy animator = Animator;
		animator.SetStateExitedDelegate(m_animation, null);
		animator.ResetTrigger(m_animation);

		AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
		animatorEvents.OnAnimationEvent -= OnAnimationEvent;

		--Summoning;

		base.Complete();
	}

	private void OnAnimationExit(AnimatorStateInfo? a_stateInfo)
	{
		Complete();
	}

	private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
	{
		if (!a_animatorEvents.IsEventFromState(m_animation, a_animationEvent))
		{
			return;
		}

		switch (a_animationEvent.stringParameter)
		{
			case "hit":
				OnHit();
				break;

			case "horn_on":
				OnHornOn();
				break;

			case "horn_off":
				OnHornOff();
				break;
		}
	}

	private void OnHornOn()
	{
		if (string.IsNullOrEmpty(m_hornAttach))
		{
			return;
		}

		Transform hornAttach = Controller.Model.FindAttachNode(m_hornAttach);
		hornAttach.gameObject.SetActive(true);
	}

	private void OnHornOff()
	{
		if (string.IsNullOrEmpty(m_hornAttach))
		{
			return;
		}

		Transform hornAttach = Controller.Model.FindAttachNode(m_hornAttach);
		hornAttach.gameObject.SetActive(false);
	}

	private void OnHit()
	{
		PostCustomStimulus();
	}

	public int CheckCost
	{
		get { return 20; }
	}

	public bool Check()
	{
		// Only 1 at a time
		if (!CombatEncounter.Instance.HasDurationElapsed || Summoning != 0)
		{
			return false;
		}

		List<Transform> portals;
		if (PortalManager.Instance != null)
		{
			// First tries portals between the minimum and maximum distance, from PortalManager
			// when it exists, otherwise from Level.
			portals = PortalManager.Instance.GetPortalTransformsInRange(transform.position, m_range);
			if (portals.Count == 0)
			{
				// Falls back to a query given only the minimum distance; if that also finds
				// nothing, the stored portal is cleared and Check fails.
				portals = PortalManager.Instance.GetPortalTransformsInRange(transform.position, m_range.x);
				if (portals.Count == 0)
				{
					m_portalTransform = null;
					return false;
				}
			}
		}
		else
		{
			portals = Level.Instance.GetPortalTransformsInRange(transform.position, m_range);
			if (portals.Count == 0)
			{
				portals = Level.Instance.GetPortalTransformsInRange(transform.position, m_range.x);
				if (portals.Count == 0)
				{
					m_portalTransform = null;
					return false;
				}
			}
		}

		// Random.Range with int bounds excludes the upper one, so the index always falls within
		// the list.
		int portalIndex = UnityEngine.Random.Range(0, portals.Count);
		m_portalTransform = portals[portalIndex];

		return true;
	}
}
