/*
 * Runs one use of an ability that comes from the equipped weapon or artifact. Begin picks a ranged
 * target or starts a throw helper, turns the actor and stops its nav agent. It then triggers the
 * ability animation, hooks root motion and animation events, and raises the hit-ignore and
 * invulnerability counters. Process keeps the actor facing the target or the landing point and
 * fires the throw when the helper finishes or the button was pressed recently. It also hands over
 * to locomotion once an animation event has armed it. When the out animation exits, Complete is
 * called, and it undoes the counters, callbacks, hints and flags that Begin set.
 */
using Fentera;
using UnityEngine;

public class ActionAbility : Action, IActionMove, IActionTransition, IActionResult, IActionTarget, IActionRepel
{
	#region Fields

	/// <summary>
	/// Chooses the inventory slot, weapon or artifact, that supplies the ability, its equipment and
	/// its input button; any other value makes those properties throw NotSupportedException.
	/// </summary>
	[SerializeField]
	private AbilitySource m_abilitySource;

	// Parameters
	private Targetable					m_target;
	/// <summary>
	/// The landing point of a thrown ability, null until the throw fires in Process; after that
	/// Process faces it and OnHit aims at it.
	/// </summary>
	private Vector3?					m_targetPosition;

	// Flow
	private bool						m_canTransition;
	/// <summary>
	/// Set once per run by OnLocomotion so the handover to locomotion is armed only once;
	/// m_locomotionActive then records that DoLocomotion ran, so Process does not repeat it.
	/// </summary>
	private bool						m_transToLocoDone;
	private bool						m_locomotionActive;

	private bool						m_result;
	private bool						m_hasReachedPointOfNoReturn;

	/// <summary>
	/// OnAnimOrZoomDone completes only when both this and m_animDone are true; Begin sets this one
	/// to true, so here only the out animation gates completion.
	/// </summary>
	private bool						m_cameraZoomDone;
	private bool						m_animDone;

	private PlayerController			m_controller;
	private Destroyable					m_destroyable;

	private PlayerCombatThrowHelper		m_throwHelper;
	private TemporaryCameraTarget		m_throwTarget;

	/// <summary>
	/// Lets RemoveAnimMoveCallback unsubscribe OnDeltaMove at most once per run, even though
	/// OnAnimationExit, DoLocomotion and Complete may all call it.
	/// </summary>
	private bool						m_animatorMoveCallRemoved;

	private bool						m_abilityCharge;
	private bool						m_artifactHandVisible;

	#endregion Fields

	#region Properties

	/// <summary>
	/// Each access looks the component up again; m_controller, cached in Start, is what Model,
	/// Ability and the inventory properties rely on.
	/// </summary>
	private PlayerController			Controller { get { return this.Actor.GetComponent<PlayerController>(); } }
	private AnimatorProxy				Animator { get { return Controller.Animator; } }
	private UnityEngine.AI.NavMeshAgent	NavMeshAgent { get { return this.Actor.GetComponent<UnityEngine.AI.NavMeshAgent>(); } }
	private Targetable					Targetable { get { return this.Actor.GetComponent<Targetable>(); } }
	private Model						Model { get { return m_controller.Model; } }

	/// <summary>
	/// Resolved from the current inventory slot on every access, so it follows whatever item is
	/// equipped at that moment.
	/// </summary>
	private Ability						Ability
	{
		get
		{
			switch (m_abilitySource)
			{
				case AbilitySource.Weapon: return m_controller.Inventory.Weapon.GetComponent<Ability>();
				case AbilitySource.Artifact: return m_controller.Inventory.Artifact.GetComponent<Ability>();
				default: throw new System.NotSupportedException();
			}
		}
	}

	private Equipment					AbilityEquipment
	{
		get
		{
			switch (m_abilitySource)
			{
				case AbilitySource.Weapon: return m_controller.Inventory.Weapon;
				case AbilitySource.Artifact: return m_controller.Inventory.Artifact;
				default: throw new System.NotSupportedException();
			}
		}
	}

	private InputButton					AbilityButton
	{
		get
		{
			switch (m_abilitySource)
			{
				case AbilitySource.Weapon: return InputButton.Weapon;
				case AbilitySource.Artifact: return InputButton.Artifact;
				default: throw new System.NotSupportedException();
			}
		}
	}
	#endregion Properties

	#region Action
	
	protected override void Start()
	{
		base.Start();

		// Read after base.Start has resolved Actor; Begin raises and Complete lowers the counters
		// on these two components.
		m_controller = this.Actor.GetComponent<PlayerController>();
		m_destroyable = this.Actor.GetComponent<Destroyable>();
	}

	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}

		m_target = null;
		m_targetPosition = null;
		m_cameraZoomDone = true;
		m_animDone = false;
		m_artifactHandVisible = false;

		var ability = Ability;

		// Get closest enemy near our forward
		var lookDir = Actor.transform.forward;

		var abilityRanged = ability as AbilityRanged;
		if( abilityRanged != null )
		{
			var initialMoveDir = Fentera.InputManager.Instance.GetRelativeAxis(InputAxis.Move);
			lookDir = new Vector3(initialMoveDir.x, 0, initialMoveDir.y).normalized;

			// Widens the search cone when there is no stick input: the actor's forward is used and
			// 360 is added to the ability angle, so an Angle of 30 becomes 390 and a target in any
			// direction qualifies.
			float angleTol = 0f;

			// If no direction was specified we're going to use the forward direction of the player
			if (lookDir.magnitude == 0)
			{
				lookDir = Actor.transform.forward;
				angleTol = 360f;
			}

			var targetable = Targetable;

			m_target = TargetUtils.FindTarget(	targetable,
												lookDir,
												abilityRanged.Range,
												abilityRanged.Angle + angleTol,
												false,
												ActionMelee.Mode.Attack	);

			// Aims from our aim point to the target's aim point, which can include height; the
			// turn below flattens it to the ground plane.
			if (m_target != null)
			{
				var offset = m_target.AimTransform.position - targetable.AimTransform.position;
				lookDir = offset.normalized;
			}
		}

		var abilityThrown = ability as AbilityThrown;
		if (abilityThrown != null)
		{
			// Direction of throw, can not be changed once activated
			var trans = ActorTransform;
			var t = trans.position;
			{
				m_throwHelper = PoolManager.Instance[m_controller.Combat.ThrowHelperPrefab].Get(t, Quaternion.identity) as PlayerCombatThrowHelper;
				m_throwHelper.Init(abilityThrown.Range, abilityThrown.Radius, NavMeshAgent.areaMask);
				// Starts InitialDistance ahead of the actor, with (Range - Radius) * 0.5 as the
				// second argument; for example, Range 10 and Radius 2 give 4.
				m_throwHelper.MoveTo(t + trans.forward * abilityThrown.InitialDistance, (abilityThrown.Range - abilityThrown.Radius) * 0.5f);

				m_throwTarget = PoolManager.Instance[m_controller.Combat.TemporaryCameraTargetPrefab].Get( t, Quaternion.identity ) as TemporaryCameraTarget;

				// The camera target stays inactive until Process fires the throw and moves it to
				// the landing point.
				m_throwTarget.gameObject.SetActive( false );

				DoUIHint( InputHintsUI.HintType.ArtifactThrow, m_throwHelper.GetComponent<Model>() );
			}
		}
		
		// Turn toward target
		var lookDirOverGround = new Vector3(lookDir.x, 0, lookDir.z).normalized;
		Actor.transform.rotation = Quaternion.LookRotation(lookDirOverGround); // Insta turn

		// Pins the agent in place so navigation does not compete with the root-motion movement
		// applied by OnDeltaMove.
		NavMeshAgent.SetDestination( Actor.transform.position );
		NavMeshAgent.isStopped = true;

		// Play animation
		var animator = Animator;
		animator.SetFloat(UnityEngine.Animator.StringToHash("AttackSpeed"), m_controller.CalculateAttackSpeed());
		animator.SetFloat(UnityEngine.Animator.StringToHash("Out"), 0.0f);
		animator.SetFloat(UnityEngine.Animator.StringToHash("OutWalkRun"), 0.0f);
		animator.Trigger(ability.Animation);

		// When the primary state exits, root motion ends and locomotion is armed; when the out
		// state exits, the action completes. Complete clears both delegates.
		animator.SetStateExitedDelegate( ability.PrimaryAnimation, OnAnimationExit );
		animator.SetStateExitedDelegate( ability.OutAnimation, OnOutAnimationExit );

		// Move with root motion
		m_animatorMoveCallRemoved = false;
		var animatorMove = animator.Animator.GetComponent<AnimatorMove>();
		animatorMove.OnMove += OnDeltaMove;

		var animatorEvents = AnimatorEvents.Get(animator);
		animatorEvents.OnAnimationEvent += OnAnimationEvent;

		// Hit/invuln while executing ability
		m_controller.IgnoreHits++;
		// Together with IgnoreHits above, these counters are raised once per Begin and lowered
		// once in Complete, so every run must end in exactly one Complete.
		m_destroyable.Invulnerable++;

		ability.Begin(m_target);
		m_result = false;
		m_controller.Combat.ResetLastAttack();

		return true;
	}

	private void DoUIHint( InputHintsUI.HintType a_hintType, Model a_model )
	{
		if( a_model == null )
			return;

		var indicatorNode = a_model.FindAttachNode( "indicator" );
		// The hint is anchored to the model's "indicator" node and lasts float.MaxValue seconds,
		// so it persists until StopHint is called when the throw fires or in Complete.
		InputHintsUI.Hint( a_hintType, indicatorNode, indicatorNode, float.MaxValue );
	}

	public override bool Process()
	{
		if (!base.Process())
		{
			return false;
		}

		// Turn toward target
		if (m_target != null)
		{
			// The target is re-faced every frame because it can move while the ability plays.
			var offset = m_target.AimTransform.position - this.Targetable.AimTransform.position;
			var lookDir = new Vector3(offset.x, 0, offset.z).normalized;
			Actor.transform.rotation = Quaternion.LookRotation(lookDir); // Insta turn
		}

		if (m_targetPosition != null)
		{
			var offset = m_targetPosition.Value - this.Targetable.AimTransform.position;
			var lookDir = new Vector3(offset.x, 0, offset.z).normalized;
			// normalized gives a zero vector when the landing point is directly below or above the
			// aim point, so the current forward is kept instead of passing zero to LookRotation.
			if (lookDir.sqrMagnitude < 0.1f)
				lookDir = ActorTransform.forward;
			ActorTransform.rotation = Quaternion.LookRotation(lookDir); // Insta turn
		}

		// Check if we need to check the throw
		// Throw abilities
		if (m_throwHelper != null)
		{
			bool doAbilityThrow = false;
			// Stick to the ground and try to find a position outside geometry
			if (!m_throwHelper.Process())
			{
				// We are done
				doAbilityThrow = true;
			}

			// Check if button was release and we are done
			var abilityButton = AbilityButton;
			// A press within the last 0.5 seconds confirms the throw; clearing it stops the same
			// press from counting again on the next frame.
			if (Fentera.InputManager.Instance.GetTimeSinceButtonPressed(abilityButton) < 0.5f)
			{
				Fentera.InputManager.Instance.ClearButtonPressed(abilityButton);

				doAbilityThrow = true;
			}

			if (doAbilityThrow)
			{
				// Do throw!
				var ability = Ability as AbilityThrown;

				Animator.Trigger(ability.ThrowAnimation);

				// The landing point is captured before Done releases the helper; nulling the
				// helper makes the throw fire once and stops Complete from applying the no-throw
				// cooldown.
				m_targetPosition = m_throwHelper.transform.position;
				m_throwHelper.Done();
				m_throwHelper = null;
				InputHintsUI.StopHint( InputHintsUI.HintType.ArtifactThrow );

				// From the point of action and forward
				m_throwTarget.transform.position = m_targetPosition.Value;
				m_throwTarget.gameObject.SetActive( true );
				m_throwTarget.Init( 2f );
			}
		}

		// If the stick was idle when OnLocomotion armed the handover, locomotion starts as soon as
		// the stick moves.
		if (m_transToLocoDone && !m_locomotionActive)
		{
			// Move?
			if (Fentera.InputManager.Instance.GetAxis(InputAxis.Move).sqrMagnitude > 0)
			{
				DoLocomotion(true);
			}
		}

		return true;
	}

	public override void Complete()
	{
		// A helper that still exists here means the action ended without throwing, so its hint is
		// stopped and a 10 second cooldown is set.
		if (m_throwHelper != null)
		{
			m_throwHelper.Done();
			m_throwHelper = null;
			InputHintsUI.StopHint( InputHintsUI.HintType.ArtifactThrow );

			// Start cooldown for using ability and dropping without throwing
			Ability.CooldownTime = 10.0f;
		}

		m_controller.IgnoreHits--;
		m_destroyable.Invulnerable--;

		var ability = Ability;

		ability.Complete(m_target);

		// Clears the flow flags so the next Begin starts from a clean state.
		m_canTransition = false;
		m_transToLocoDone = false;
		m_locomotionActive = false;
		m_hasReachedPointOfNoReturn = false;

		var animator = Animator;
		animator.SetStateExitedDelegate( ability.PrimaryAnimation, null );
		animator.SetStateExitedDelegate( ability.OutAnimation, null );
		animator.ResetTrigger(ability.Animation);

		RemoveAnimMoveCallback();

		var animatorEvents = AnimatorEvents.Get(animator);
		animatorEvents.OnAnimationEvent -= OnAnimationEvent;

		TimeDilation timeDilation = ability.GetComponent<TimeDilation>();
		if (timeDilation != null)
		{
			timeDilation.Cancel();
		}

		// A charge started by "ac_start" without a matching "ac_stop" is stopped here so its stop
		// effect still plays.
		if (m_abilityCharge == true)
			OnAbilityChargeStop();

		SetArtifactHandVisible(false);

		StopAllCoroutines();

		base.Complete();
	}

	private void OnAnimationExit( AnimatorStateInfo? a_stateInfo )
	{
		RemoveAnimMoveCallback();

		m_canTransition = false;
		// Passing false arms locomotion without triggering ExitToLocomotion, since the primary
		// state has already exited.
		OnLocomotion(false);
	}

	private void OnOutAnimationExit( AnimatorStateInfo? a_stateInfo )
	{
		m_animDone = true;
		OnAnimOrZoomDone();
	}

	private void OnAnimOrZoomDone()
	{
		if (!m_animDone || !m_cameraZoomDone)
			return;
		Complete();
	}

	private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
	{
		// The ability filters events first; accepted events dispatch on their string parameter,
		// and unknown strings are ignored.
		if (!Ability.CheckAnimationEvent(a_animatorEvents, a_animationEvent))
			return;

		switch (a_animationEvent.stringParameter)
		{
		case "hit":
			OnHit();
			break;
		case "transition":
			OnTransition();
			break;
		case "locomotion":
			OnLocomotion(true);
			break;
		case "ponr":
			OnPointOfNoReturn();
			break;
		case "time_dilation":
			OnTimeDilation();
			break;
		case "ac_start":
			OnAbilityChargeStart();
			break;
		case "ac_stop":
			OnAbilityChargeStop();
			break;
		case "hand_on":
			SetArtifactHandVisible(true);
			break;
		case "hand_off":
			SetArtifactHandVisible(false);
			break;
		case "hand_hide":
			SetArtifactHandHide();
			break;
		}
	}

	private void OnHit()
	{
		var ability = Ability;

		// Picks the hit target in this order: the locked target, then a point Range ahead of our
		// aim point for ranged abilities (Range 8 gives 8 units forward), then the landing point
		// for thrown ones, and finally ourselves.
		if (m_target != null)
		{
			CombatEffect.Apply(ability, new CombatTarget(m_target), ActorTransform);
		}
		else if (ability is AbilityRanged)
		{
			var abilityRanged = ability as AbilityRanged;

			var targetPos = Targetable.AimTransform.position + ActorTransform.forward * abilityRanged.Range;

			CombatEffect.Apply( ability, new CombatTarget( targetPos ), ActorTransform );
		}
		else if (ability is AbilityThrown)
		{
			// m_targetPosition must be set by now; reading Value on a null Nullable throws
			// InvalidOperationException.
			CombatEffect.Apply( ability, new CombatTarget( m_targetPosition.Value ), ActorTransform );
		}
		else
		{
			CombatEffect.Apply( ability, new CombatTarget( Targetable ), ActorTransform );
		}
		ability.Hit(m_target);
	}

	private void OnTransition()
	{
		m_canTransition = true;
	}

	private void OnLocomotion( bool triggerLocomotionState )
	{
		if (m_transToLocoDone)
		{
			return;
		}
		m_transToLocoDone = true;

		// Without move input nothing happens here, and Process starts locomotion later when the
		// stick moves.
		if (Fentera.InputManager.Instance.GetAxis(InputAxis.Move).sqrMagnitude > 0)
		{
			DoLocomotion(triggerLocomotionState);
		}
	}

	private void DoLocomotion( bool triggerLocomotionState )
	{
		// Dropping LowerBody through CurrentCategories re-registers this running action with the
		// actor, freeing the legs for locomotion; Complete restores Categories.
		m_locomotionActive = true;

		// Remove locomotion from actor
		CurrentCategories &= ~Action.Category.LowerBody;

		// Out = 1 blends toward the exit, and removing root motion stops OnDeltaMove from moving
		// the actor.
		Animator.SetFloat(UnityEngine.Animator.StringToHash("Out"), 1);
		RemoveAnimMoveCallback();

		if ( triggerLocomotionState )
		{
			// Exit to locomotion
			Animator.Trigger("ExitToLocomotion");
		}
	}

	private void OnPointOfNoReturn()
	{
		m_hasReachedPointOfNoReturn = true;
	}

	private void OnTimeDilation()
	{
		var ability = Ability;

		TimeDilation timeDilation = ability.GetComponent<TimeDilation>();
		if (timeDilation != null)
		{
			// Each "time_dilation" event advances the dilation; Complete cancels it.
			timeDilation.Process();
		}
	}

	private void OnAbilityChargeStart()
	{
		m_abilityCharge = true;
		TriggerAbilityEffect(Ability.ChargeStart);
	}

	private void OnAbilityChargeStop()
	{
		m_abilityCharge = false;
		TriggerAbilityEffect(Ability.ChargeStop);
	}

	private void TriggerAbilityEffect( string a_effect )
	{
		// Abilities with no charge effect name are skipped.
		if (string.IsNullOrEmpty(a_effect))
			return;

		var equipment = AbilityEquipment;
		equipment.EffectSet.Trigger(a_effect, Model);
	}

	private void SetArtifactHandVisible(bool a_visible)
	{
		// Skips calls that would not change the state, so repeated hand_on or hand_off events do
		// not toggle the nodes again.
		if (m_artifactHandVisible == a_visible)
			return;

		m_artifactHandVisible = a_visible;

		var artifactHandNode = m_controller.Model.FindAttachNode("artefact_hand");
		if (artifactHandNode != null)
			artifactHandNode.gameObject.SetActive(m_artifactHandVisible);

		var equipment = AbilityEquipment;
		var artifactBeltNode = equipment.Model.FindAttachNode("artefact_belt");
		// The belt node on the equipment model shows exactly when the hand node is hidden, so the
		// artifact appears in only one place.
		artifactBeltNode.gameObject.SetActive(!m_artifactHandVisible);
	}

	private void SetArtifactHandHide()
	{
		// Hides only the hand node and leaves m_artifactHandVisible and the belt untouched, so a
		// later SetArtifactHandVisible(false) still shows the belt.
		var artifactHandNode = m_controller.Model.FindAttachNode("artefact_hand");
		if (artifactHandNode != null)
			artifactHandNode.gameObject.SetActive(false);
	}

	private void RemoveAnimMoveCallback()
	{
		if (!m_animatorMoveCallRemoved)
		{
			m_animatorMoveCallRemoved = true;

			var animatorMove = Animator.Animator.GetComponent<AnimatorMove>();
			animatorMove.OnMove -= OnDeltaMove;
		}
	}

	private void OnDeltaMove(Vector3 a_deltaPosition, Quaternion a_deltaRotation)
	{
		// Applies only the positional delta; facing comes from Begin and Process, and the rotation
		// delta is ignored.
		ActorTransform.position += a_deltaPosition;
	}

	#endregion Action

	#region IActionMove

	public bool CanTransition { get { return m_canTransition; } }
	public bool HasReachedPointOfNoReturn { get { return m_hasReachedPointOfNoReturn; } }

	#endregion IActionMove

	#region IActionResult

	public bool Result { get { return m_result; } }

	#endregion IActionResult

	#region IActionTarget

	public Targetable Target { get { return m_target; } }

	#endregion IActionTarget

	#region IActionRepel

	public int Repellent { get { return 2; } }

	#endregion IActionRepel
	
	#region IActionMove

	public bool Moving { get { return true; } }

	#endregion
}
