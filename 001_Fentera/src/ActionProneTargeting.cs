/*
 * Periodically looks for a prone enemy in the player's input direction. Every m_postInterval
 * seconds it finds a target within the player's prone range and angle. When that target has an
 * actor, it posts a soft stimulus to it and shows the finisher hint on it; otherwise it stops the
 * hint.
 */
using UnityEngine;
using System.Collections.Generic;
using Fentera;

public class ActionProneTargeting : Action
{
	[SerializeField] private string m_softStimulusKey;
	[SerializeField] private float m_softStimulusTimeBuffer;
	[SerializeField] private float m_postInterval = 0.1f;

	private PlayerController m_controller;
	private Targetable m_targetable;
	/// <summary>
	/// Starts at zero, so the first Process after the game clock passes zero searches at once.
	/// </summary>
	private float m_nextPost;

	protected override void Start()
	{
		base.Start();

		m_controller = Actor.GetComponent<PlayerController>();
		m_targetable = Actor.GetComponent<Targetable>();
	}

	public override bool Process()
	{
		if (!base.Process())
		{
			return false;
		}

		if (m_nextPost < Time.time)
		{
			// Get input direction... default to player facing if player isn't inputting a direction
			Vector2 relativeInput = InputManager.Instance.GetRelativeAxis(InputAxis.Move);
			Vector3 moveDirection = new Vector3(relativeInput.x, 0f, relativeInput.y).normalized;
			// With no stick input the direction normalizes to zero length, so this component's
			// forward is used instead.
			if (moveDirection.magnitude == 0.0f)
			{
				moveDirection = transform.forward;
			}

			// Find target
			PlayerCombatProne playerProne = m_controller.Combat.Prone;
			Targetable target = TargetUtils.FindProneTarget(m_targetable, moveDirection, playerProne.Range, playerProne.Angle);

			// Post stimulus
			Dictionary<Targetable, Actor> actorByType = ActorManager.Instance.TargetsByTargetable;
			Actor targetActor;
			if (target != null && actorByType.TryGetValue(target, out targetActor))
			{
				targetActor.PostSoftStimulus(m_softStimulusKey, m_softStimulusTimeBuffer);
				DoUIHint(InputHintsUI.HintType.ProneFinisher, target);
			}
			else
			{
				InputHintsUI.StopHint(InputHintsUI.HintType.ProneFinisher);
			}

			m_nextPost = Time.time + m_postInterval;
		}

		return true;
	}

	private void DoUIHint(InputHintsUI.HintType a_hintType, Targetable a_target)
	{
		AIController controller = a_target.GetComponent<AIController>();
		if (controller == null)
		{
			return;
		}

		Model targetModel = controller.Model;
		if (targetModel == null)
		{
			return;
		}

		Transform targetTransform = targetModel.FindAttachNode("parry");
		Transform rotationSource = targetModel.transform;
		// Anchors the hint to the target's parry attach node, oriented by the model's transform;
		// without an AIController or Model no hint is shown.
		InputHintsUI.Hint(a_hintType, targetTransform, rotationSource, 3f);
	}
}
