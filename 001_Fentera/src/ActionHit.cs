/*
 * Plays a directional hit reaction for the actor that owns this action. Begin reads the active hit
 * stimulus and the controller's last hit, then fixes a horizontal push direction and distance. It
 * sets the animator's hit parameters, triggers the hit animation and subscribes to root-motion,
 * animation-event and state-exit callbacks. Each Process advances a time-based progress value,
 * which drives the translation and rotation curves and the transition and timeout timers.
 * State-exit callbacks or the frame timeout call Complete, which unsubscribes the callbacks and
 * re-enables the nav mesh agent. m_canTransition is shared by the events, the exit callbacks and
 * the timer, and is exposed through CanTransition.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using System.Linq;

public class ActionHit : Fentera.Action, IActionMove, IActionTransition, ICombatEffectContainer, IActionRepel
{
	/// <summary>
	/// Which way the actor is turned during the hit; Ignore leaves rotation and the animation angle
	/// untouched.
	/// </summary>
	public enum Facing
	{
		Ignore = 0,
		Front,
		Back,
		FrontOrBack
	}

	[SerializeField]
	private float m_angle;
	[SerializeField]
	private AnimationCurve m_translationCurve;
	[SerializeField]
	private AnimationCurve m_rotationCurve;
	[SerializeField]
	private bool m_ignoreMoving;
	[SerializeField]
	private bool m_ignoreAnimatorMoving;
	[SerializeField]
	protected bool m_disableNavMesh;
	[SerializeField]
	private bool m_isKnockdown;
	[SerializeField]
	private float m_distance = 1f;
	[SerializeField]
	private float m_duration = 0.5f;
	[SerializeField]
	private string m_animation = "Hit";
	[SerializeField]
	private string m_transitionAnimation = "Hit_To_Idle";
	[SerializeField]
	private Facing m_facing = Facing.Front;
	[SerializeField]
	private bool m_useEffectsOnSelf;
	[SerializeField]
	protected CombatSource m_combatSource;
	[SerializeField]
	protected Transform m_effects;
	[SerializeField]
	protected bool m_hitsClearAttacker = true;
	[SerializeField]
	protected bool m_resetPlayerAttack = true;
	[SerializeField]
	protected bool m_forceUseDistance;
	[SerializeField]
	protected bool m_giveProtectedHint;
	/// <summary>
	/// Frames at 30 per second after which CanTransition opens; 0 disables the timer.
	/// </summary>
	[SerializeField]
	private int m_transitionFrame;
	/// <summary>
	/// Frames at 30 per second after which Process forces Complete; 0 disables the timeout.
	/// </summary>
	[SerializeField]
	private int m_animationFrameMax;

	ActionHitDurationModifier m_durationModifier;
	Controller m_controller;
	NavMeshAgent m_navMeshAgent;
	Vector3 m_direction;
	Vector3 m_moveDirection;
	float m_time;
	bool m_waitForTransitionAnimation;
	/// <summary>
	/// Set by "transition"/"notransition" animation events, by the hit animation's exit and by the
	/// transition timer; cleared in Begin and Complete.
	/// </summary>
	bool m_canTransition;
	protected Targetable m_targetable;
	bool m_isPlayer;
	bool m_hasAnimatorMove;
	/// <summary>
	/// Keeps the root-motion unsubscription to once per run, since both Complete and
	/// OnAnimationExit request it.
	/// </summary>
	bool m_animatorMoveCallRemoved;
	/// <summary>
	/// Distance already pushed, so each Process moves only the difference to the curve's new
	/// target.
	/// </summary>
	float m_lastDistance;
	/// <summary>
	/// m_distance plus the hit effect's impulse push; for example 1 + 0.5 gives 1.5.
	/// </summary>
	float m_pushDistance;
	float m_transitionTime;
	float? m_animationTimeOut;
	CombatEffect[] m_cachedCombatEffects;

	public bool IsKnockdown
	{
		get
		{
			return m_isKnockdown;
		}
	}

	protected bool IgnoreAnimation
	{
		get
		{
			return string.IsNullOrEmpty (m_animation);
		}
	}

	AnimatorProxy Animator
	{
		get
		{
			return m_controller.Animator;
		}
	}

	public bool HitsClearAttacker
	{
		get
		{
			return m_hitsClearAttacker;
		}
	}

	protected override void Start ()
	{
		base.Start ();

		m_durationModifier = GetComponent<ActionHitDurationModifier> ();
		m_controller = Actor.GetComponent<Controller>();
		m_navMeshAgent = Actor.GetComponent<NavMeshAgent>();
		m_targetable = Actor.GetComponent<Targetable>();
	}

	void OnDrawGizmosSelected()
	{
		if (IsRunning)
		{
			Gizmos.matrix = Matrix4x4.identity;
			Gizmos.color = Color.yellow;
			Gizmos.DrawLine (ActorTransform.position, m_navMeshAgent.destination);
		}
	}

	/// <summary>
	/// The stimulus is checked before base.Begin so the action never starts without a direction to
	/// react to.
	/// </summary>
	public override bool Begin()
	{
		// A missing stimulus is logged and the action does not start, since the direction and
		// angle code further down reads it.
		StimulusHit stimulus = Actor.ActiveStimulus as StimulusHit;
		if (stimulus == null)
		{
			Debug.LogError("ActionHit->Begin() - stimulus is null on (" + DebugUtils.GetGameObjectPathAndName(gameObject) + ") @" + GetInstanceID());
			return false;
		}

		if (!base.Begin ())
		{
			return false;
		}

		m_time = Time.time;
		m_canTransition = false;
		// For example, 45 frames gives 45 / 30 + 0.1 = 1.6 seconds after the start.
		if (m_animationFrameMax > 0)
		{
			m_animationTimeOut = Time.time + m_animationFrameMax / 30.0f + 0.1f;
		}
		else
		{
			m_animationTimeOut = null;
		}

		PlayerController playerController = m_controller as PlayerController;

		m_isPlayer = playerController != null;
		
		m_hasAnimatorMove = false;
		m_animatorMoveCallRemoved = false;
		m_lastDistance = 0.0f;
		Hit hit = m_controller.LastHitBy;

		if(m_disableNavMesh)
		{
			m_navMeshAgent.enabled = false;
		}

		// A root-motion component on the animator marks the move as animation-driven, and Process
		// then skips the curve push unless m_forceUseDistance is set.
		if (Animator != null && Animator.Animator != null)
		{
			AnimatorMove animatorMove = Animator.Animator.GetComponent<AnimatorMove>();
			if (animatorMove != null)
			{
				if (!m_ignoreAnimatorMoving)
				{
					animatorMove.OnMove += OnDeltaMove;
				}
				m_hasAnimatorMove = true;
			}
		}

		// Only players reset the walk/run blend and attack state, and get the knockdown bonus time
		// and the parry hint.
		if (playerController != null)
		{
			Animator.SetFloat(UnityEngine.Animator.StringToHash("OutWalkRun"), 0.0f);
			if(m_resetPlayerAttack)
			{
				playerController.Combat.ResetAttack(true);
			}

			if (m_isKnockdown)
			{
				playerController.GetComponent<AITarget>().GiveKnockDownBonusTime();
			}
			if (m_giveProtectedHint)
			{
				GiveProtectedHint(hit.Source);
			}
		}

		// Flattening keeps the push and facing horizontal; a purely vertical stimulus direction
		// normalizes to zero, giving no push.
		Transform actorTransform = ActorTransform;
		m_direction = stimulus.Direction;
		m_direction.y = 0.0f;
		m_direction.Normalize();
		m_moveDirection = m_direction;

		m_pushDistance = m_distance;
		// AI agents are stopped at their current position so pathing does not fight the push;
		// NavMeshAgent.Move in MoveToProgress still displaces them.
		if (!m_isPlayer && !m_ignoreMoving && !m_disableNavMesh)
		{
			m_navMeshAgent.SetDestination(actorTransform.position);
			m_navMeshAgent.isStopped = true;
		}

		if (hit.Effect != null)
		{
			HitImpulse impulse = hit.Effect.Impulse;
			m_pushDistance += impulse.Push;
		}

		AnimatorProxy animator = m_controller.Animator;

		// With an empty animation name nothing is triggered and no exit delegates are registered,
		// so in this class only the frame timeout ends the action.
		if (animator != null && !IgnoreAnimation)
		{
			float angle = stimulus.CalculateAngle (actorTransform, m_facing != Facing.Ignore);

			float newAlert = 1.0f;
			if (stimulus.Effect != null)
			{
				newAlert = stimulus.CalculateVerticalDirection();
			}

			animator.SetFloat (UnityEngine.Animator.StringToHash ("Hit"), 0.0f);
			if(m_isPlayer)
			{
				animator.SetFloat (UnityEngine.Animator.StringToHash ("Out"), 0.0f);
			}

			// ClampAngleToFacing can also rotate m_moveDirection for side hits, so it must run
			// after m_moveDirection is set above.
			if (stimulus.Effect != null)
			{
				angle = ClampAngleToFacing (angle, stimulus.Effect.Direction);
			}
				// if the hit is directional, verify that it is hitting from the direction it should be

			animator.SetFloat (UnityEngine.Animator.StringToHash ("HitDirection"), angle);
			animator.SetFloat (UnityEngine.Animator.StringToHash ("HitDirectionVertical"), newAlert);
			animator.Trigger (m_animation);
			// Exit delegates drive completion; Complete clears them again so a later run does not
			// receive this run's exits.
			animator.SetStateExitedDelegate(m_animation, OnAnimationExit);

			AnimatorEvents events = AnimatorEvents.Get(animator);
			events.OnAnimationEvent += OnAnimationEvent;

			// With a transition animation, completion waits for its exit instead of the hit
			// animation's.
			if (!string.IsNullOrEmpty (m_transitionAnimation))
			{
				m_waitForTransitionAnimation = true;
				animator.SetStateExitedDelegate(m_transitionAnimation, OnTransitionAnimationExit);
			}
		}

		if (m_useEffectsOnSelf)
		{
			CombatEffect.Apply(this, new CombatTarget(m_targetable), ActorTransform);
		}

		// For example, 15 frames becomes 0.5 seconds, counted down in Process.
		if (m_transitionFrame > 0)
		{
			m_transitionTime = m_transitionFrame / 30.0f;
		}

		return true;
	}

	void GiveProtectedHint(Targetable a_source)
	{
		if (a_source == null)
		{
			return;
		}

		Controller controller = a_source.GetComponent<Controller>();
		if (controller == null)
		{
			return;
		}

		Model model = controller.Model;
		if (model == null)
		{
			return;
		}

		Transform block = model.FindAttachNode("parry");
		Transform blocker = model.transform;
		InputHintsUI.Hint(InputHintsUI.HintType.ArmorBreak, block, blocker, 3.0f);
	}

	/// <summary>
	/// Replaces the stimulus angle with a fixed animation angle: Front gives 0 and Back gives 180.
	/// FrontOrBack picks 180 when the actor is already nearer the rotation along m_direction,
	/// matching the rotation Process later picks.
	/// </summary>
	float ClampAngleToFacing(float a_angle, HitDirection a_hitDirection)
	{
		if (m_facing == Facing.Ignore)
		{
			return a_angle;
		}

		Quaternion frontRotation = ActorTransform.rotation;
		Quaternion backRotation = Quaternion.LookRotation (-m_direction) * Quaternion.Euler(0.0f, m_angle, 0.0f);
		Quaternion animRotation = Quaternion.LookRotation (m_direction) * Quaternion.Euler(0.0f, m_angle, 0.0f);


		switch (m_facing)
		{
		case Facing.Front:
			a_angle = 0.0f;
			break;
		case Facing.Back:
			a_angle = 180.0f;
			break;
		case Facing.FrontOrBack:
			float backDot = Mathf.Abs(Quaternion.Angle (frontRotation, backRotation));
			float animDot = Mathf.Abs(Quaternion.Angle (frontRotation, animRotation));
			a_angle = backDot > animDot ? 180.0f : 0.0f;
			break;
		}

		// Frontal hits from the left or right play a side angle of -90 or 90 and bend the push 60
		// degrees toward that side.
		if (a_angle == 0)
		{
			switch (a_hitDirection)
			{
			case HitDirection.Left:
			{
				a_angle = -90.0f;
				m_moveDirection = Quaternion.AngleAxis(-60.0f, Vector3.up) * m_moveDirection;
				m_moveDirection.Normalize();
				break;
			}
			case HitDirection.Right:
			{
				a_angle = 90.0f;
				m_moveDirection = Quaternion.AngleAxis(60.0f, Vector3.up) * m_moveDirection;
				m_moveDirection.Normalize();
				break;
			}
			}
		}
		
		return a_angle;
	}

	/// <summary>
	/// Progress is not clamped and can exceed 1; for example, m_duration 0.5 with 0.25 seconds
	/// elapsed gives 0.5, and 0.75 seconds gives 1.5.
	/// </summary>
	public override bool Process()
	{
		if (!base.Process ())
		{
			return false;
		}

		// 0 - 1 : start - end
		float duration = m_duration;

		ActionHitDurationModifier modifier = m_durationModifier;
		if (!ReferenceEquals(modifier, null))
		{
			duration = modifier.GetDuration(m_controller, duration);
		}

		float progress = (Time.time - m_time) / duration;

		AnimatorProxy animator = Animator;

		if (animator != null)
		{
			animator.SetFloat (UnityEngine.Animator.StringToHash ("Hit"), progress);
		}

		Transform actorTransform = ActorTransform;

		// The curve push is used only without root motion, or when forced, and never with the nav
		// mesh disabled.
		if (!m_hasAnimatorMove || m_forceUseDistance)
		{
			if (!m_ignoreMoving && !m_disableNavMesh)
			{
				MoveToProgress(progress);
			}
		}

		// Front faces against m_direction and Back along it; the rotation curve scales m_angle, so
		// a curve value of 0.5 with m_angle 40 adds a 20 degree yaw.
		if (m_facing != Facing.Ignore)
		{
			float spin = m_rotationCurve.Evaluate (progress);
			Quaternion frontRotation = actorTransform.rotation;
			Quaternion backRotation = Quaternion.LookRotation (-m_direction) * Quaternion.Euler(0.0f, spin * m_angle, 0.0f);
			Quaternion animRotation = Quaternion.LookRotation (m_direction) * Quaternion.Euler(0.0f, spin * m_angle, 0.0f);

			Quaternion finalRotation = actorTransform.rotation;
			switch (m_facing)
			{
			case Facing.Front:
				finalRotation = backRotation;
				break;
			case Facing.Back:
				finalRotation = animRotation;
				break;
			// The actor keeps whichever of the two rotations is nearer its current one, so it does
			// not flip sides mid-hit.
			case Facing.FrontOrBack:
				float backDot = Mathf.Abs(Quaternion.Angle (finalRotation, backRotation));
				float animDot = Mathf.Abs(Quaternion.Angle (finalRotation, animRotation));
				finalRotation = backDot > animDot ? animRotation : backRotation;
				break;
			}

			if (actorTransform.rotation != finalRotation)
			{
				actorTransform.rotation = finalRotation;
			}
		}

		// The timer opens the transition once; after that the event callbacks can still toggle it.
		if (m_transitionFrame > 0 && m_transitionTime > 0)
		{
			m_transitionTime -= Time.deltaTime;
			if (m_transitionTime <= 0)
			{
				m_canTransition = true;
			}
		}

		if (m_animationTimeOut != null && Time.time >= m_animationTimeOut.Value)
		{
			Complete();
		}


		return true;
	}

	/// <summary>
	/// For example, a curve value of 0.4 with a push of 1.5 targets 0.6; after 0.3 already moved,
	/// it moves 0.3 more. The clamp keeps the total within 0..m_pushDistance.
	/// </summary>
	void MoveToProgress(float a_progress)
	{
		float distance = Mathf.Clamp01(m_translationCurve.Evaluate(a_progress)) * m_pushDistance;
		float delta = distance - m_lastDistance;
		if (delta != 0)
		{
			Vector3 moveDelta = m_moveDirection * delta;
			m_navMeshAgent.Move(moveDelta);
		}
		m_lastDistance = distance;
	}

	/// <summary>
	/// Undoes the Begin subscriptions and nav mesh change before the base completion.
	/// </summary>
	public override void Complete()
	{
		AnimatorProxy animator = Animator;
		RemoveAnimMoveCallback();
		if (animator != null && !IgnoreAnimation)
		{
			animator.SetStateExitedDelegate(m_animation, null);
			if (m_waitForTransitionAnimation)
			{
				animator.SetStateExitedDelegate(m_transitionAnimation, null);
			}

			animator.ResetTrigger(m_animation);
		}

		AnimatorEvents events = AnimatorEvents.Get(animator);
		events.OnAnimationEvent -= OnAnimationEvent;

		if (m_disableNavMesh)
		{
			m_navMeshAgent.enabled = true;
		}
		m_canTransition = false;
		StopAllCoroutines ();
		base.Complete();
	}

	void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
	{
		if (!a_animatorEvents.IsEventFromState(m_animation, a_animationEvent) 
			&& !a_animatorEvents.IsEventFromState(m_transitionAnimation, a_animationEvent))
		{
			return;
		}

		switch (a_animationEvent.stringParameter)
		{
		case "transition":
			OnTransition ();
			break;
		case "notransition":
			OnNoTransition ();
			break;
		}
	}

	void OnTransition()
	{
		m_canTransition = true;
	}

	void OnNoTransition()
	{
		m_canTransition = false;
	}

	/// <summary>
	/// If the animator is already back in or entering the same hit state, as with a repeated hit,
	/// completion is skipped so the new hit keeps playing.
	/// </summary>
	void OnAnimationExit(AnimatorStateInfo? a_stateInfo)
	{
		m_canTransition = true;

		if (!m_waitForTransitionAnimation)
		{
			if (PostStimulii)
			{
				PostCustomStimulus ();
			}
			else
			{
				if (a_stateInfo != null)
				{
					Animator unityAnimator = Animator.Animator;
					AnimatorStateInfo currentStateInfo = unityAnimator.IsInTransition(0) ?
						unityAnimator.GetNextAnimatorStateInfo(0)
						: unityAnimator.GetCurrentAnimatorStateInfo(0);
					
					if (currentStateInfo.IsName(m_animation))
					{
						return;
					}
				}
				Complete ();
			}
		}
		else if (m_isPlayer)
		{
			// While a transition animation plays, player move input drops the action categories,
			// blends out through "Out" and stops root motion so the player can walk away.
			Vector2 move = Fentera.InputManager.Instance.GetAxis(InputAxis.Move);
			if (move.sqrMagnitude > 0.0f)
			{
				CurrentCategories &= ~Category.ActionMask;
				Animator.SetFloat (UnityEngine.Animator.StringToHash ("Out"), 1.0f);

				RemoveAnimMoveCallback();
			}
		}
	}

	/// <summary>
	/// Also called from OnAnimationExit, so the subscription is removed at the first of the two.
	/// </summary>
	void RemoveAnimMoveCallback()
	{
		if (!m_animatorMoveCallRemoved)
		{
			m_animatorMoveCallRemoved = true;

			if (!m_ignoreAnimatorMoving)
			{
				AnimatorMove animatorMove = Animator.Animator.GetComponent<AnimatorMove>();
				if (animatorMove != null)
				{
					animatorMove.OnMove -= OnDeltaMove;
				}
			}
		}
	}

	/// <summary>
	/// Ends the action in the same way as OnAnimationExit does without a transition animation,
	/// including the repeated-hit check.
	/// </summary>
	void OnTransitionAnimationExit(AnimatorStateInfo? a_stateInfo)
	{
		if (PostStimulii)
		{
			PostCustomStimulus ();
		}
		else
		{
			if (a_stateInfo != null)
			{
				Animator unityAnimator = Animator.Animator;
				AnimatorStateInfo currentStateInfo = unityAnimator.IsInTransition(0) ?
					unityAnimator.GetNextAnimatorStateInfo(0)
					: unityAnimator.GetCurrentAnimatorStateInfo(0);

				if (currentStateInfo.IsName(m_animation))
				{
					return;
				}
			}
			Complete ();
		}
	}

	/// <summary>
	/// Root motion from the animator is applied straight to the transform and bypasses the nav mesh
	/// agent.
	/// </summary>
	void OnDeltaMove(Vector3 a_deltaPosition, Quaternion a_deltaRotation)
	{
		Transform actorTransform = ActorTransform;
		actorTransform.SetPositionAndRotation(
			actorTransform.position + a_deltaPosition,
			actorTransform.rotation * a_deltaRotation
			);
	}

	public bool CanTransition
	{
		get
		{
			return m_canTransition;
		}
	}

	public bool HasReachedPointOfNoReturn
	{
		get
		{
			return true;
		}
	}

	// ICombatEffectContainer

	public virtual Targetable Source
	{
		get
		{
			return m_targetable;
		}
	}

	public virtual Model Model
	{
		get
		{
			return m_controller.Model;
		}
	}

	public virtual EffectSet EffectSet
	{
		get
		{
			return m_controller.EffectSet;
		}
	}

	public virtual CombatSourceInfo CombatSourceInfo 
	{
		get
		{
			return CombatUtils.GetCombatSourceInfo(Source, m_combatSource);
		}
	}

	CombatCategory ICombatEffectContainer.Category
	{
		get
		{
			return CombatCategory.LightMelee;
		}
	}

	CombatStage ICombatEffectContainer.Stage
	{
		get
		{
			return CombatStage.Start;
		}
	}

	public virtual bool IsBlockable
	{
		get
		{
			return false;
		}
	}

	public virtual bool IsInterceptable
	{
		get
		{
			return false;
		}
	}

	public virtual bool IgnoreBlock
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Built once from the children of m_effects, or of this object when it is unset, and reused
	/// for every later call.
	/// </summary>
	public CombatEffect[] CombatEffects
	{
		get
		{
			if (m_cachedCombatEffects == null)
			{
				m_cachedCombatEffects = (m_effects != null ? m_effects : transform).GetChildren<CombatEffect>().ToArray();
			}
			return m_cachedCombatEffects;
		}
	}

	// IActionRepel
	public int Repellent
	{
		// Only a player knockdown repels, with strength 2.
		get
		{
			return (m_isKnockdown && m_isPlayer) ? 2 : 0;
		}
	}

	public bool Moving
	{
		get
		{
			return true;
		}
	}
}
