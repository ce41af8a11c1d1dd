using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.AI;
using UnityEngine.Audio;
using UnityEngine.Events;
using Fentera;

//
// Base Melee Action
//

public class ActionMelee : Fentera.Action, IActionMove, IActionTransition, IActionResult, IActionTarget, ICombatEffectContainer, IActionRepel
{
	//------------------------------------------------------------------
	// Constants
	//------------------------------------------------------------------

	public enum Mode
	{
		Attack = 0,
		Stun,
		Counter,
		Ability
	}

	//------------------------------------------------------------------
	// Properties
	//------------------------------------------------------------------

	[SerializeField] Transform 			m_neutralEffects		= null;				// Neutral Effects Container
	[SerializeField] Mode 				m_mode 					= Mode.Attack;		// Melee Mode
	[SerializeField] Fentera.Action 	m_modeAction			= null;				// Mode Action (Optional)
	[SerializeField] AbilitySource 		m_abilitySource 		= AbilitySource.Weapon;

	//------------------------------------------------------------------
	// Variables
	//------------------------------------------------------------------

	PlayerController 			m_controller 		= null;							// Player Controller
	Destroyable 				m_destroyable 		= null;							// Destroyable
	NavMeshAgent 				m_navMeshAgent 		= null;							// Nav Mesh Agent
	Targetable 					m_targetable 		= null;							// Targetable
	PlayerCombatAttack 			m_attack 			= null;							// Chosen Attack
	Targetable 					m_target 			= null;							// Targetable Target
	AIController 				m_targetController 	= null;							// Targetable Controller
	AITarget 					m_aiTarget 			= null;							// AI Target From PlayerController 
	Vector3 					m_direction 		= Vector3.zero;					// Calculated Attack Direction
	
	Quaternion 					m_turnFrom;											// Turn From
	float 						m_turning 			= 0f;							// Time To Start Turning
	float 						m_turningAngle 		= 0f;							// Turning Angle

	bool 						m_canTransition		= false;						// Can Transition Out
	bool 						m_result			= false;						// Did We Hit 
																					// Anything?

	bool 						m_trail 			= false;						// Trail effect
	bool 						m_abilityCharge		= false;						// Ability charge effect
	bool 						m_hasReachedPointOfNoReturn = false;				// Can we no longer cancel forward motion?

	bool 						m_animatorMoveCallRemoved = false;					// Whether we have removed the animation move callback or not
	bool 						m_hasHit 			= false;						// Whether we have hit something or not
	bool 						m_canDodge 			= false;						// Whether this attack can be dodged

	string 						m_attackAnim		= null;							// Attack Animation
	bool 						m_evaded 			= false;						// Has the target consumed an evade
	bool 						m_wasRiposte 		= false;						// Is this attack in response to a riposte?
	float 						m_sliding 			= 0f;							// Time To Start Sliding
	float 						m_distanceToTravelSlide 	= 0f;						// Distance to travel for slide
	float 						m_lastDistanceSlide 		= 0f;						// Distance from last slide frame
	float 						m_slideTime 		= 0f;							// Slide time

	AnimationCurve 				m_slideCurve 		= null;							// Slide Curve
	
	AnimationCurve 				m_slideCurveNoTarget 	= null;						// Slide Curve - No Target

	bool m_cameraZoomDone;															// A flag to denote we have done the camera zoom of the finisher cutscene
	bool m_animDone;																// A flag to denote we have finished the melee attack anim
	bool m_specialInputAttack;														// A flag to denote this attack is a special input attack, which can retarget while attacking
	bool m_specialInputAttackDone;													// A flag to indicate special input attack has finished

	bool m_transToLocoDone;															// A flag to denote we have started to transition to locomotion
	bool m_locomotionActive;														// A flag to denote we are in  locomotion state


	bool                        m_attackAnimationDone =false;                       //to allow dodging at anytime during ActionMelee

	CombatEffect[] 				m_cachedCombatEffects 	= null;							// Targetted Attack Effects

	//------------------------------------------------------------------
	// Public Delegates
	//------------------------------------------------------------------

	public delegate void MissDelegate ( PlayerController a_controller );
	public static MissDelegate 	OnPlayerMissed 		= null;							// Player Missed

	//------------------------------------------------------------------
	// Public Methods
	//------------------------------------------------------------------	

	public AIController TargetController
	{
		get { return this.m_targetController; }
	}

	//------------------------------------------------------------------
	// Accessors
	//------------------------------------------------------------------	
	AnimatorProxy Animator {
		get { return m_controller.Animator; }
	}

	AbilityMelee Ability
	{
		get 
		{
			switch ( m_abilitySource )
			{
			case AbilitySource.Weapon: 
				return m_controller.Inventory.Weapon.GetComponent <AbilityMelee>();
			case AbilitySource.Artifact:
				return m_controller.Inventory.Artifact.GetComponent< AbilityMelee >();
			default:
				throw new NotSupportedException();
			}
		}
	}

	ICombatEffectContainer Container
	{
		get { return ( m_mode == Mode.Ability ) ? this.Ability as ICombatEffectContainer : m_attack as ICombatEffectContainer; }
	}
	//------------------------------------------------------------------
	// Public Methods
	//------------------------------------------------------------------

	//
	// Start
	//
	protected override void Start ( )
	{
		base.Start ();

		//
		// Cache References
		//
		
		m_controller 		= Actor.GetComponent < PlayerController >();
		m_destroyable 		= Actor.GetComponent < Destroyable >();
		m_navMeshAgent 		= Actor.GetComponent < NavMeshAgent >();
		m_targetable 		= Actor.GetComponent < Targetable >();
		m_aiTarget 			= m_controller.GetComponent < AITarget >();

		// Straight Line With No Ease
		m_slideCurveNoTarget 	= AnimationCurve.Linear ( 0.0f, 0.0f, 1.0f, 1.0f );
	}

	//
	// Begin
	//
	public override bool Begin()
	{
		//
		// Call Parent
		//
		
		if ( !base.Begin() )
			return false;

		m_canDodge = false;
		m_cameraZoomDone 	= true;
		m_animDone     		= false;
		m_transToLocoDone 	= false;

		m_attackAnimationDone = false; //to allow dodging at anytime during ActionMelee
		m_locomotionActive  = false;
		m_evaded 			= false;
		m_wasRiposte 		= false;

		// Save Combat State for debugging combat tier issues in production
		var attacker = m_controller.Combat;
		attacker.DebugTier = attacker.CurrentTier;

		// Find Direction and Sanitize
		Transform actorTransform = ActorTransform;
		Vector2 relative = InputManager.Instance.GetRelativeAxis(InputAxis.Move);
		m_direction = new Vector3(relative.x, 0,relative.y).normalized;

		float coneAngle = 0f;
		// With no stick input the attack keeps the current facing and widens the search cone by a
		// full 360 degrees, so any target in range can be picked.
		if(m_direction.magnitude==0f) {
			m_direction = actorTransform.forward;
			coneAngle = 360f;
		}

		// Choose Attack
		if (m_controller.Riposte)
		{
			m_attack = m_controller.RiposteAttack;
			m_target = m_controller.RiposteTarget;
			m_wasRiposte = true;
		}
		else
		{
			m_attack = GetAttack(attacker);
			
			m_target = GetTarget(m_attack, m_direction, 0f, coneAngle);

			// If the normal attack finds no target, the long attack is tried with the same cone;
			// it replaces the chosen attack and resets the combo only when it finds one.
			if(m_target==null && m_mode==Mode.Attack){
				var longAttack = attacker.GetLongAttack();
				m_target = GetTarget(longAttack, m_direction, 0f, coneAngle);
				if(m_target) {
					attacker.ResetLastAttack();
					m_attack = longAttack;
				}
			}
		}
		
		// A stun with no target swaps to the alternate stun attack.
		if(m_target==null && m_attack==attacker.StunAttack) {
			m_attack = attacker.StunAttackAlt;
		}
		
		m_specialInputAttack 		= (m_mode == Mode.Ability) && m_attack.SpecialInput;
		m_specialInputAttackDone 	= false;
		m_hasHit 					= false;
		m_controller.Riposte		= false;
		m_distanceToTravelSlide 	= 0f;
		m_slideTime 				= 0f;
		m_slideCurve 				= m_slideCurveNoTarget;

		// if using animation move then dont pre-move just turn
		m_sliding 			= m_attack.UseMoveAsSlide ? Time.time + m_attack.MoveStartFrame / 30f : Time.time;

		m_targetController = null;

		// Handle targettted attacks
		if ( m_target != null )
		{
			m_targetController 	= m_target.AIController;

			m_direction 		= m_target.AimTransform.position - m_targetable.AimTransform.position;
			m_direction.y 		= 0f;
			m_direction.Normalize ();
			
			// if using animation move then slide for the anim move duration
			m_slideTime 		= m_attack.UseMoveAsSlide ? m_attack.MoveFrames / 30f : m_attack.SlideTime;
			m_slideCurve 		= m_attack.UseMoveAsSlide ? m_attack.LerpCurve : m_attack.SlideCurve;

			// Calculate Distance To Travel
			var targetableDistance = Vector3.Distance ( actorTransform.position, m_target.gameObject.transform.position ) - m_attack.AnimMoveDistance;
			var slideDistance = m_attack.IdealSeparation + Mathf.Max ( 0f, Mathf.Abs ( m_target.Radius - m_targetable.Radius ) ) + m_attack.SlideSeparation;
			
			// Already close enough leaves m_distanceToTravelSlide at zero, so there is no slide
			// and the player never slides backwards.
			if ( slideDistance < targetableDistance )
			{
				m_distanceToTravelSlide = targetableDistance - slideDistance;
			}
		}

		// Trigger Out Of Combat Attack
		m_attack.Use ();

		// Sanitize Movement Ready For Attack
		m_navMeshAgent.SetDestination (actorTransform.position);
		m_navMeshAgent.isStopped = true;

		AnimatorProxy animator = Animator;

		// output attack speed to animator
		m_animatorMoveCallRemoved = false;
		AnimatorMove moveHandler = animator.Animator.GetComponent < AnimatorMove >();
		// Root motion deltas go straight to the transform until RemoveAnimMoveCallback runs;
		// m_animatorMoveCallRemoved keeps the unsubscribe to a single call.
		moveHandler.OnMove += OnDeltaMove;
		
		m_attackAnim		= m_attack.Animation;
		animator.SetFloat(UnityEngine.Animator.StringToHash("AttackSpeed"), m_controller.CalculateAttackSpeed());
		animator.SetFloat ( UnityEngine.Animator.StringToHash("Out"), 0.0f);
		animator.SetFloat ( UnityEngine.Animator.StringToHash("OutWalkRun"), 0f);
		animator.Trigger ( m_attackAnim );
		// Exit delegates are set per state name and are cleared in Complete, so a later attack
		// does not inherit these callbacks.
		animator.SetStateExitedDelegate ( m_attackAnim, OnAnimationExit );
		animator.SetStateExitedDelegate ( m_attack.OutAnimation, OnOutAnimationExit );

		AnimatorEvents animatorEvents = AnimatorEvents.Get ( animator );
		animatorEvents.OnAnimationEvent += OnAnimationEvent;

		// Begin Anim
		m_result 			= false;

		// Calculate Turn Offset
		var turnDelay 		= m_attack.TurnStartFrame / 30f;

		// Create Start Params
		m_turning 			= Time.time + turnDelay;

		// Calculate Direction Based On Camera Movement Vector
		m_turningAngle = MathUtils.QuickAngle(actorTransform.forward, new Vector3(m_direction.x, 0f, m_direction.z).normalized);
		m_turnFrom = actorTransform.rotation;

		// Ability attacks raise IgnoreHits and Invulnerable as counters; Complete lowers both once
		// in Ability mode, so the pair must stay balanced.
		if ( m_mode == Mode.Ability )
		{
			m_controller.IgnoreHits++;
			m_destroyable.Invulnerable ++;
			this.Ability.Begin ( m_target );
		}

		// Success
		return true;
	}

	//
	// Process
	//
	public override bool Process ( )
	{
		//
		// Call Parent
		//
		
		if ( !base.Process () )
			return false;

		//
		// Special Input Retargetting
		//
		if ( m_specialInputAttack && !m_specialInputAttackDone )
		{
			// Our target has died or is dead already, find alternate target
			Vector2 relative = InputManager.Instance.GetRelativeAxis(InputAxis.Move);
			Vector3 direction = new Vector3(relative.x, 0,relative.y).normalized;
			// if no direction input assume previous direction
			if (direction.magnitude == 0f)
			{
				if ( m_target != null )
				{
					direction 			= m_target.AimTransform.position - m_targetable.AimTransform.position;
					direction.y 		= 0f;
					direction.Normalize ();
				}
				else
				{
					direction = ActorTransform.forward;
				}
			}
			// Turns the aim direction toward the stick at about 6.3 radians per second, roughly
			// one full turn per second, so retargeting sweeps instead of snapping.
			m_direction = Vector3.RotateTowards(m_direction, direction, 6.3157897f * Time.deltaTime, 1000.0f);
			// Now see if we have a new target, but keep the old one until we find a new one
			Targetable oldTarget = m_target;
			// A failed search keeps the current target, and the slide reset below runs
			// only when a new, non-null target is found.
			Targetable newTarget = GetSpecialTarget( m_attack, m_direction, m_attack.SpecialInputTargetRange, m_attack.SpecialInputTargetAngle );
			if (newTarget != null)
				m_target = newTarget;
			// if we found a new target then reset the default distance to move (which is only done on ability attack start)
			if (oldTarget != m_target && m_target != null)
			{
				m_sliding 			= Time.time;
				m_lastDistanceSlide 	= 0f;
				m_distanceToTravelSlide = 0f;
				m_slideTime				=  m_attack.UseMoveAsSlide ? m_attack.MoveFrames / 30f : m_attack.SlideTime;
				// Calculate Distance To Travel
				var targetableDistance = Vector3.Distance ( ActorTransform.position, m_target.gameObject.transform.position ) - m_attack.AnimMoveDistance;
				var slideDistance = m_attack.IdealSeparation + Mathf.Max ( 0f, Mathf.Abs ( m_target.Radius - m_targetable.Radius ) ) + m_attack.SlideSeparation;

				if (slideDistance < targetableDistance)
				{
					m_distanceToTravelSlide = targetableDistance - slideDistance;
				}
			}
		}
		//
		// Update Slide
		//
		// Have to recheck that our target is not dead or dying since player could have killed themselves
		else if ( m_target != null && !m_hasReachedPointOfNoReturn && !m_target.Destroyable.IsDead && !IsTargetProne ( m_target.AIController ) )
		{
			m_direction 		= m_target.AimTransform.position - m_targetable.AimTransform.position;
			m_direction.y 		= 0f;
			m_direction.Normalize ();
		}

		// Always stops the slide at a certain point
		if ( m_target != null && !m_hasReachedPointOfNoReturn )
		{
			var currentDistance = Vector3.Distance ( ActorTransform.position, m_target.gameObject.transform.position );
			var slideDistance = m_attack.IdealSeparation + Mathf.Max ( 0f, Mathf.Abs ( m_target.Radius - m_targetable.Radius ) );

			if ( slideDistance > currentDistance )
				m_slideTime		= 0f;
		}

		// animation move moves towards in MoveSlideToProgress
		if ( m_slideTime > 0f )
		{
			// Calculate Progress
			float progress 		= Mathf.Clamp01 ( ( Time.time - m_sliding ) / m_slideTime );
			MoveSlideToProgress ( progress );
		}

		//
		// Update Turning
		//

		// Calculate Turn Progress
		float turnTime 		= m_attack.TurnFrames / 30f;
		// Turn progress stays at 0 until the turn start frame passes; a TurnFrames of zero would
		// divide by zero, giving a clamped 1, or NaN when the numerator is also zero.
		float turnProgress 	= Mathf.Clamp01 ( ( Time.time - m_turning ) / turnTime );
		TurnToProgress ( turnProgress );

		// Slowmo fix
		Animator.SetFloat ( UnityEngine.Animator.StringToHash("AttackSpeed"), m_controller.CalculateAttackSpeed());

		// once the transition to locomotion has started, let the player move out if there is move input
		if (!m_attackAnimationDone && m_transToLocoDone && !m_locomotionActive){
			if(InputManager.Instance.GetAxis(InputAxis.Move).sqrMagnitude > 0.0f)
				DoLocomotion(true); // true - done by event OnLocomotion
		}
		//
		// Success
		//

		return true;
	}

	//
	// Complete
	//
	public override void Complete()
	{
		// Just catching all the cleanup steps that may be required if you abort an attack when in a non-standard
		// attack state.  Main culprits are Ability, Counter, and Stun attacks.
		if (m_mode == Mode.Ability)
		{
			// Revert the ignore hits when aborting an ability
			m_controller.IgnoreHits--;
			m_destroyable.Invulnerable --;

			// Were aborting so also stop ability
            this.Ability.Complete( m_target );

			//Handle Attack actor component while in Ability animations
			m_controller.Combat.ResetLastAttack ();
		}
		else if (m_mode == Mode.Counter)
		{
			// Clear combat delay field on aborting counter attack
			AIManager.Instance.DelayNextAttack ( m_targetable, 0f );

			//Handle Attack actor component while in Counter animations
			m_controller.Combat.ResetLastAttack ();
		}

		m_lastDistanceSlide 	= 0f;
		m_canTransition 	= false;
		m_hasReachedPointOfNoReturn = false;
		m_controller.RiposteAttack = null;
		m_controller.RiposteTarget = null;

		AnimatorProxy animator = Animator;
		RemoveAnimMoveCallback();
		animator.SetStateExitedDelegate ( m_attackAnim, null );
		animator.SetStateExitedDelegate ( m_attack.OutAnimation, null );
		animator.ResetTrigger ( m_attackAnim );
		// Restores speed in case a HitPause coroutine is stopped below while the animator is
		// frozen at speed 0.
		animator.SetGlobalSpeed ( 1.0f );

		AnimatorEvents animatorEvents = AnimatorEvents.Get ( animator );
		animatorEvents.OnAnimationEvent -= OnAnimationEvent;

		if ( m_trail )
			OnTrailStop ();

		if ( m_abilityCharge )
			OnAbilityChargeStop ();

		MonoBehaviour container = Container as MonoBehaviour;
		if (container != null)
		{
			TimeDilation timeDilation = container.GetComponent< TimeDilation >();
			if ( timeDilation != null )
				timeDilation.Cancel ();
		}

		// Ends a running HitPause; the global speed was already reset above.
		StopAllCoroutines ();

		//
		// Call Parent
		//

		base.Complete ();
	}

	//------------------------------------------------------------------
	// Private Methods
	//------------------------------------------------------------------

	//
	// GetAttack
	//
	PlayerCombatAttack GetAttack ( PlayerCombat a_combat )
	{
		switch ( m_mode )
		{
		case Mode.Attack:
			return a_combat.GetNextAttack ();
		case Mode.Stun:
			return a_combat.StunAttack;
		case Mode.Counter:
			return (m_modeAction as ActionCounter).Counter.Attack;
		case Mode.Ability:
			return this.Ability.Attack;
		default:
			throw new NotSupportedException ();
		}
	}

	//
	// GetTarget
	//
	Targetable GetTarget ( PlayerCombatAttack a_attack, Vector3 a_direction )
	{
		return GetTarget ( a_attack, a_direction, 0f, 0f );
	}

	//
	// GetTarget
	//
	Targetable GetTarget ( PlayerCombatAttack a_attack, Vector3 a_direction, float a_extraRange, float a_extraAngle )
	{
		switch ( m_mode )
		{
		case Mode.Attack:
		case Mode.Stun:
		case Mode.Ability:
			// Extra range and angle are added on top of the attack's own values; a 360 extra angle
			// is used for search with no stick input.
			return TargetUtils.FindTarget ( m_targetable, a_direction, a_attack.Range + a_extraRange, a_attack.Angle + a_extraAngle, false, m_mode );
		case Mode.Counter:
			return (m_modeAction as ActionCounter).Target;
		default:
			throw new NotSupportedException ( );
		}		
	}

	//
	// GetSpecialTarget
	//
	Targetable GetSpecialTarget ( PlayerCombatAttack a_attack, Vector3 a_direction, float a_overrideRange, float a_overrideAngle )
	{
		switch ( m_mode )
		{
		case Mode.Attack:
		case Mode.Stun:
		case Mode.Ability:
			return TargetUtils.FindTarget ( m_targetable, a_direction, a_overrideRange, a_overrideAngle, false, m_mode );
		case Mode.Counter:
			return (m_modeAction as ActionCounter).Target;
		default:
			throw new NotSupportedException ();
		}
	}

	//
	// MoveToProgress 
	//
	void MoveSlideToProgress ( float a_progress )
	{
		// Move To Target Using Slide Curve
		float distance = Mathf.Clamp01 ( m_slideCurve.Evaluate ( a_progress ) ) * m_distanceToTravelSlide;
		float deltaDistance = distance - m_lastDistanceSlide;
		
		if ( deltaDistance != 0f )
		{
			var move = m_direction * deltaDistance;
			m_navMeshAgent.Move(move);
		}
		
		m_lastDistanceSlide = distance;
	}

	//
	// TurnToProgress
	//
	void TurnToProgress ( float a_progress )
	{
		Transform actorTransform = ActorTransform;
		Quaternion dir = Quaternion.LookRotation(new Vector3(m_direction.x, 0f, m_direction.z).normalized);
		// Large turns, over 60 degrees, are slerped on the frame-timed schedule from the start
		// rotation; small ones rotate at up to 360 degrees per second toward the live aim.
		if (m_turningAngle > 60)
			actorTransform.rotation = Quaternion.Slerp(m_turnFrom, dir, a_progress);
		else
			actorTransform.rotation = Quaternion.RotateTowards(actorTransform.rotation, dir, 360.0f * Time.deltaTime);
	}

	//
	// OnLocomotion
	//
	void OnLocomotion ( bool a_fromEvent )
	{
		// Guards against both the animation event and the state exit starting locomotion twice.
		if ( m_transToLocoDone )
			return;

		m_transToLocoDone = true;

		if(InputManager.Instance.GetAxis(InputAxis.Move).sqrMagnitude > 0.0f)
			DoLocomotion ( a_fromEvent );
	}
	void DoLocomotion(bool a_fromEvent){
		m_locomotionActive 			= true;
		// Clearing the Melee category lets other actions treat the player as no longer in melee.
		CurrentCategories 			&= ~Category.Melee;
		Animator.SetFloat ( UnityEngine.Animator.StringToHash("Out"), 1.0f );
		
		// animation move is no longer required
		RemoveAnimMoveCallback();
		// a_fromEvent means it was done by anim state transition to - no exit trigger needed
		if(a_fromEvent)
			Animator.Trigger ( "ExitToLocomotion" );
	}

	//
	// OnAnimationExit
	//
	void OnAnimationExit ( AnimatorStateInfo? a_stateInfo )
	{
		// Hacky check to ensure that our test isn't failed by a late in coming on exit event
		// or some weirdness with Mecanim's CrossFade method.  Essentially we want to return
		// if this is not the animation we are waiting for.
		if ( a_stateInfo.HasValue && ( Animator.Animator.IsInTransition(0) ? Animator.Animator.GetNextAnimatorStateInfo ( 0 ).IsName( m_attackAnim ) : Animator.Animator.GetCurrentAnimatorStateInfo ( 0 ).IsName( m_attackAnim ) ) )
		{
			return;
		}

		m_attackAnimationDone = true;

		OnTransition();
		OnLocomotion(false);
	}

	//
	// OnOutAnimationExit
	//
	void OnOutAnimationExit ( AnimatorStateInfo? a_stateInfo )
	{
		// Hacky check to ensure that our test isn't failed by a late in coming on exit event
		// or some weirdness with Mecanim's CrossFade method.  Essentially we want to return
		// if this is not the animation we are waiting for.
		if ( a_stateInfo.HasValue && ( Animator.Animator.IsInTransition(0) ? Animator.Animator.GetNextAnimatorStateInfo ( 0 ).IsName( m_attackAnim ) : Animator.Animator.GetCurrentAnimatorStateInfo ( 0 ).IsName( m_attackAnim ) ) )
		{
			return;
		}

		m_animDone = true;
		OnAnimOrZoomDone ();
	}

	//
	// OnAnimDone
	//
	void OnAnimOrZoomDone ()
	{
		// Completion waits for both the out animation and the camera zoom; Begin sets the zoom
		// flag true, so normally only the animation gates this.
		if ( !m_animDone || !m_cameraZoomDone )
			return;

		Complete ();
	}
	

	void RemoveAnimMoveCallback() {
		if(!m_animatorMoveCallRemoved){
			m_animatorMoveCallRemoved = true;
			AnimatorMove moveHandler = Animator.Animator.GetComponent < AnimatorMove >();
			moveHandler.OnMove -= OnDeltaMove;
		}
	}

	//
	// OnAnimationEvent
	// 
	void OnAnimationEvent ( AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent )
	{
		// Ensure this is the state we are in
		if ( !a_animatorEvents.IsEventFromState ( m_attackAnim, a_animationEvent ) && !a_animatorEvents.IsEventFromState ( m_attack.OutAnimation, a_animationEvent ) )
			return;

		switch ( a_animationEvent.stringParameter )
		{
		// consider this to be the point where attackings is done and we are returning to exit
		// probably for multi hit animations?
		// closest thing to this is transition event, but not used this way
		case "attacks_done":
			// disable the specialinput range update
			m_specialInputAttackDone = true;
			m_canDodge = true;

			break;
		case "hit_dual":

			OnHit(a_animationEvent.intParameter, a_animationEvent.floatParameter);
			break;

		case "hit":
			
			OnHit(a_animationEvent.intParameter, a_animationEvent.floatParameter);
			break;

		case "exit_point":
			OnExitPoint();
			break;
		
		case "dodge":
			
			// Enables dodge early on e.g. special input attacks,
			// and disables the specialinput range update
			m_canDodge = true;
			m_specialInputAttackDone = true;
			break;
			
		case "transition":
			
			OnTransition();
			break;

		case "notransition":
			OnNoTransition();
			break;

		case "ponr":

			OnPointOfNoReturn();
			break;
		
		case "trail_start":
		
			OnTrailStart();
			break;
		
		case "trail_stop":
		
			OnTrailStop();
			break;
		
		case "ac_start":
		
			OnAbilityChargeStart();
			break;
		
		case "ac_stop":
		
			OnAbilityChargeStop();
			break;
		
		case "time_dilation":
		
			OnTimeDilation();
			break;
		
		case "locomotion":
			
			OnLocomotion(true); // true - this call is from a transition to locomotion - should move an exit state
			break;
		}
	}

	//
	// OnHit
	// 
	void OnHit ( int a_hitId, float a_weaponHand )
	{
		// Hits are skipped entirely while combat effects cannot be processed.
		if (!CombatEffect.CanProcess)
			return;

		bool blocked = false;

		if (m_target != null)
		{
			// One evade is consumed for each evade window; a second hit then sees m_evaded and
			// treats the target as missed.
			if (m_mode != Mode.Ability && !m_evaded)
			{
				//Prevent hit if evade action is active.
				var action = m_target.GetComponent<Actor>().GetRunningAction<IActionEvade>();
				if (action != null && !action.Vulnerable)
				{
					// Consume the evade ONCE
					m_evaded = true;
					action.ConsumeEvade();
				}
			}

			blocked = IsTargetProne(m_target.AIController);
		}

		// Store hit count
		bool firstHit = !m_hasHit;
		m_hasHit = true;

		// Single hit attacks can be dodgeed after the attack hit
		if (!m_attack.MultiHit)
			m_canDodge = true;

		// If dual wiedling and left hand
		bool handCheck = m_controller.WeaponHandedness == Handedness.DualWielding && a_weaponHand <= -1f;

		var attackerTransform = ActorTransform;
		bool hitTargets = m_target != null && !m_evaded && !blocked;

		// Time dilation fires only on the first hit, and it needs a target inside OnTimeDilation.
		if (firstHit)
		{
			if (hitTargets || m_specialInputAttack)
				OnTimeDilation();
		}

		if (hitTargets)
		{
			if (firstHit)
			{
				if (m_mode == Mode.Stun)
				{
					if (m_aiTarget != null)
						InputHintsUI.StopHint(InputHintsUI.HintType.ArmorBreak);

					// Fix: Only if blocking to render more sense in cutscene
					if (m_target.AIController.Blocking)
						m_controller.Combat.OnBlockBash(m_attack, m_target);
				}

				AIController aiController = m_target.GetComponent<AIController>();
				if (aiController != null)
				{
					Animator animator = aiController.Animator.Animator;
					if (animator != null)
					{
						animator.SetBool("LastHitWasFinisher", false);
					}
				}
			}

			// Handle attack
			if (m_mode != Mode.Counter && m_mode != Mode.Ability)
			{
				m_attack.Hit(m_target, firstHit);
				CheckInputHintUIWeaponAbility();
			}

			// Handle Riposte Check
			if (m_wasRiposte && m_controller.WeaponHandedness != Handedness.TwoHanded)
				m_controller.Combat.OnRiposteUsed(m_attack, m_target);

			// Optionally track hit info if its an ability
			// Needs to be set inside the hit so that the hit id is sent
			// back to the code level properly
			if (m_mode == Mode.Ability)
				Ability.HitId = a_hitId;

			// Fire Combat Effects For Target
			CombatEffect.Apply(Container, new CombatTarget(m_target), attackerTransform);

			m_result = true;

			// Hit stall
			StartCoroutine(HitPause());

			// Shield trail
			if (handCheck)
				TriggerOffhandWeaponEffect(m_attack.EffectHitEvent);
			else
				TriggerMainHandWeaponEffect(m_attack.EffectHitEvent, m_attack.UseShieldForTrail);
		}
		else
		{
			// Fire Combat Effects For Neutrals Or To Shield
			CombatEffect.Apply(Container, new CombatTarget(attackerTransform.position), attackerTransform);

			// Attack Miss Event
			if (m_evaded)
			{
				// The evade flag is cleared after reporting the miss, so a later hit in a
				// multi-hit attack can land again.
				m_evaded = false;

				if (OnPlayerMissed != null)
					OnPlayerMissed(m_controller);
			}
		}

		// If possible hit another neutral target - Changed from shield transform which meant it was only ever hitting enemies if
		// a neutral was in line with the shield - caused odd issues when neutrals where not hittable (Incognito for example).
		HitNeutralTarget(attackerTransform.forward, m_attack.IdealSeparation, false);

		// Handle Ability Target Call Backs
		if (m_mode == Mode.Ability && firstHit)
		{
			Ability.Hit(m_target);
			InputHintsUI.StopHint(InputHintsUI.HintType.WeaponAbility);
		}
	}

	// 
	// OnExitPount
	//
	void OnExitPoint()
	{
		// if target dead or prone then trigger locomotion (but not cancel the move transition bit)
		if ( m_target == null || m_target.Destroyable.IsDead || IsTargetProne(m_target.AIController) ) {
			if ( !m_transToLocoDone ) {
				m_target = null;
				m_canTransition = true;
				DoLocomotion(true); // true - Called from anim event Exit point
			}
		}
	}

	//
	// CheckInputHintsUIWeaponAbility
	//
	void CheckInputHintUIWeaponAbility ( )
	{
		Ability ability = null;
		Weapon weapon = m_controller.Inventory.Weapon;

		if (weapon != null && m_controller.DisableWeaponAbility == 0)
		{
			ability = weapon.Ability;
		}
		if (ability == null || !ability.CanUse)
			return;

		// The hint shows once the weapon ability's combo check passes for 4.
		if(ability.CheckComboHint(4))
			DoUIHint(InputHintsUI.HintType.WeaponAbility);
	}

	//
	// DoUIHint
	//
	void DoUIHint ( InputHintsUI.HintType a_hintType )
	{
		Model model = m_controller.Model;

		if(model==null)
			return;

		// Attach Node
		Transform attachNode = model.FindAttachNode("parry");
		Transform target = model.transform;

		// Fire Hint
		InputHintsUI.Hint ( a_hintType, attachNode, target, 3f );
	}

	//
	// TriggerMainHandWeaponEffectOnModel
	//
	void TriggerWeaponEffectOnModel ( string a_effect, bool a_useShield, Model a_model )
	{
		if ( string.IsNullOrEmpty ( a_effect ) )
			return;
			
		if ( a_useShield )
		{
			Shield shield = m_controller.Inventory.Shield;

			shield.EffectSet.Trigger( a_effect, a_model, null, EffectController.EffectChannel.None );
		}
		else
		{
			Weapon weapon = m_controller.Inventory.Weapon;

			weapon.EffectSet.Trigger( a_effect, a_model, null, EffectController.EffectChannel.None );
		}
	}

	//
	// TriggerMainHandWeaponEffect
	//
	void TriggerWeaponEffect ( string a_effect, bool a_useShield = false )
	{
		if ( string.IsNullOrEmpty ( a_effect ) )
			return;
			
		if ( a_useShield )
		{
			Shield shield = m_controller.Inventory.Shield;

			if(null != shield) {
				shield.EffectSet.Trigger( a_effect, shield.Model, null, EffectController.EffectChannel.None );
			}
		}
		else
		{
			Weapon weapon = m_controller.Inventory.Weapon;
			
			// trigger all multiple scabbarded weapons.
			List<Model> weaponModels = weapon.AllModels;
			for(int i=0; i < weaponModels.Count; i++){
				weapon.EffectSet.Trigger( a_effect, weaponModels[i], null, EffectController.EffectChannel.None );
			}
		}
	}
	
	//
	// TriggerMainHandWeaponEffect
	//
	void TriggerMainHandWeaponEffect ( string a_effect, bool a_useShield = false )
	{
		if ( string.IsNullOrEmpty ( a_effect ) )
			return;
			
		if ( a_useShield )
		{
			Shield shield = m_controller.Inventory.Shield;

			if(null != shield) {
				shield.EffectSet.Trigger( a_effect, shield.Model, null, EffectController.EffectChannel.None );
			}
		}
		else
		{
			Weapon weapon = m_controller.Inventory.Weapon;

			List<Model> weaponModels = weapon.AllModels;
			// With no listed models, falls back to the weapon model; the first entry is the main
			// hand.
			weapon.EffectSet.Trigger( a_effect, (weaponModels.Count < 1) ? weapon.Model : weaponModels[0], null, EffectController.EffectChannel.None );
		}
	}

	//
	// TriggerOffhandWeaponEffect
	//
	void TriggerOffhandWeaponEffect ( string a_effect  )
	{
		if ( string.IsNullOrEmpty ( a_effect ) )
			return;

		Weapon weapon = m_controller.Inventory.Weapon;

		List<Model> weaponModels = weapon.AllModels;
		// The second model is the off hand; with fewer than two, the weapon model is used.
		weapon.EffectSet.Trigger( a_effect, (weaponModels.Count < 2) ? weapon.Model : weaponModels[1], null, EffectController.EffectChannel.None );

	}
	
	// 
	// OnNoTransition
	//
	void OnNoTransition()
	{
		m_canTransition 	= false;
	}
	
	// 
	// OnTransition
	//
	void OnTransition()
	{
		// dodging after last hit
		m_canDodge = true;
		m_canTransition 	= true;
	}
	
	//
	// OnPointOfNoReturn
	//
	void OnPointOfNoReturn()
	{
		m_hasReachedPointOfNoReturn 	= true;
	}
	
	//
	// OnTrailStart
	//
	void OnTrailStart()
	{
		m_trail 				= true;

		// Make sure that it handles charged trails
		bool charged = ( m_mode != Mode.Ability && m_controller.Inventory.Weapon.Ability != null && m_controller.Inventory.Weapon.Ability.CanUse );
		string trailStart 		= charged
							    ? m_controller.Combat.WeaponChargedTrailStart : m_attack.TrailStart;
		
		TriggerWeaponEffect ( trailStart, m_attack.UseShieldForTrail );
	}
	
	//
	// OnTrailStop
	//
	void OnTrailStop()
	{
		m_trail 				= false;

		TriggerWeaponEffect ( m_attack.TrailStop, m_attack.UseShieldForTrail );
	}
	
	//
	// OnAbilityChargeStart
	//
	void OnAbilityChargeStart()
	{
		if ( m_mode != Mode.Ability )
			return;

		m_abilityCharge 	= true;

		// Can't think where this would ever be shield - but adding option anyway just in case.
		TriggerWeaponEffectOnModel ( this.Ability.ChargeStart, m_attack.UseShieldForTrail, this.Model );
	}
	
	//
	// OnAbilityChargeStop
	//
	void OnAbilityChargeStop()
	{
		if ( m_mode != Mode.Ability )
			return;

		m_abilityCharge 	= false;

		// Can't think where this would ever be shield - but adding option anyway just in case.
		TriggerWeaponEffectOnModel ( this.Ability.ChargeStop, m_attack.UseShieldForTrail, this.Model );
	}
	
	//
	// OnTimeDilation
	// 
	void OnTimeDilation()
	{
		// only do time dilation if we have a target
		if ( m_target != null)
		{
			MonoBehaviour container = this.Container as MonoBehaviour;
			TimeDilation timeDilation = container.GetComponent< TimeDilation >();
			if ( timeDilation != null)
				timeDilation.Process ();
		}
	}

	//
	// HitNeutral
	//
	private void HitNeutralTarget ( Vector3 a_direction, float a_distance, bool a_hitMultiple )
	{
		Transform actorTransform = ActorTransform;
		// Searches for neutrals along a capsule sized from the nav agent, out to the given
		// distance.
		BetterList< Targetable > neutralTargetables = m_targetable.EnumerateWithinCast ( a_direction, a_distance, m_navMeshAgent.radius, m_navMeshAgent.height, TeamType.Neutral);

		// Hit all
		if ( a_hitMultiple )
		{
			for ( var i = 0; i < neutralTargetables.size; ++i )
			{
				var neutralTargetable = neutralTargetables[i];

				if (m_targetable.CanAttack(neutralTargetable))
					CombatEffect.Apply(this as ICombatEffectContainer, new CombatTarget(neutralTargetable), actorTransform);
			}
		}
		// Hit closest
		else
		{
			// Get the closet to the player
			Targetable closest = null;
			float closestDistance = float.MaxValue;

			for ( var i = 0; i < neutralTargetables.size; ++i )
			{
				var neutralTargetable = neutralTargetables[i];

				if (m_targetable.CanAttack(neutralTargetable))
				{
					var distance = m_targetable.Distance(neutralTargetable);
					if (distance < closestDistance)
					{
						closest = neutralTargetable;
						closestDistance = distance;
					}
				}
			}

			// Fire Combat Effects For Closest Target
			if ( closest != null )
				CombatEffect.Apply(this as ICombatEffectContainer, new CombatTarget ( closest ), actorTransform);
		}
	}

	//
	// HitPause
	//
	IEnumerator HitPause ()
	{
		// Immediate slow to 0 on hit to allow the slomo
		// to be rendered better
		
		// Check that the target is NOT dead
		bool isTargetDead = false;
		// Reads m_target when the coroutine starts; it is started only after a hit on a non-null
		// target.
		Destroyable targetDestroyable = m_target.GetComponent< Destroyable >();
		if ( targetDestroyable != null && targetDestroyable.IsDead )
			isTargetDead = true;
		
		Animator.SetGlobalSpeed ( 0f );
		CombatManager combatManager = CombatManager.Instance;
		// Pause lengths count physics steps and run on fixed updates, so they are independent of
		// frame rate; a killing blow gets the large pause.
		int pauseFrames = ( isTargetDead ) ? combatManager.LargeHitPause : combatManager.SmallHitPause;
		for(int i = 0; i < pauseFrames; i++)
		{
			yield return new WaitForFixedUpdate();
		}

		Animator.SetGlobalSpeed ( 1.0f );
	}
	

	//
	// OnDeltaMove
	//
	void OnDeltaMove ( Vector3 a_deltaPosition, Quaternion a_deltaRotation )
	{
		ActorTransform.position += a_deltaPosition;
	}

	//-------------------------------------------------------------------
	// Private Methods
	//-------------------------------------------------------------------

	//
	// IsTargetProne
	//
	private bool IsTargetProne ( AIController a_aiController )
	{
		Actor actor = a_aiController.GetComponent< Actor >();
		
		if ( actor != null )
		{
			ActionHit hitAction = actor.GetRunningAction<ActionHit>();
			IActionProne prone = actor.GetRunningAction<IActionProne>();
			// Reports true during a knockdown hit, or while a prone action is running and not yet
			// prone, such as getting up.
			return ( hitAction != null && hitAction.IsKnockdown ) || ( prone != null && !prone.IsProne );
		}
		return false;
	}

	//------------------------------------------------------------------
	// IActionTransition Interface
	//------------------------------------------------------------------

	public bool CanTransition
	{
		get { return m_canTransition; }
	}

	//------------------------------------------------------------------
	// IActionAnimationTransition Interface
	//------------------------------------------------------------------

	public bool HasReachedPointOfNoReturn
	{
		get { return m_hasReachedPointOfNoReturn; }
	}

	//------------------------------------------------------------------
	// IActionResult Interface
	//------------------------------------------------------------------ 

	public bool Result
	{
		get { return m_result; }
	}

	//------------------------------------------------------------------
	// IActionTarget Interface
	//------------------------------------------------------------------

	public Targetable Target
	{
		get { return m_target; }
	}

	//------------------------------------------------------------------
	// IActionRepel Interface
	//------------------------------------------------------------------
	public int Repellent
	{
		// Repel strength by mode: counter 1, ability 2, everything else 0.
		get 
		{
			switch ( m_mode )
			{
				case Mode.Counter:
					return 1;
				case Mode.Ability:
					return 2;
				default:
					return 0;
			}
		}
	}

	//------------------------------------------------------------------
	// IAciton Interface
	//------------------------------------------------------------------

	//
	// Moving
	//
	public bool Moving
	{
		get { return m_mode != Mode.Stun; }
	}

	//
	// ICombatSource Interface Properties
	//
	public Targetable Source	{ get{ return m_targetable; } }
	public Model Model			{ get{ return m_controller.Model; } }
	public EffectSet EffectSet	{ get{ return m_controller.EffectSet; } }

	//
	// CombatSourceInfo
	//
	public CombatSourceInfo CombatSourceInfo
	{
		get { return CombatUtils.GetCombatSourceInfo ( Source, CombatSource.Primary ); }
	}

	//
	// Category
	//
	CombatCategory ICombatEffectContainer.Category 	{ get{ return CombatCategory.LightMelee; } }
	public CombatStage Stage 					{ get{ return CombatStage.Start; } }
	public bool IsBlockable 					{ get{ return false; } }
	public bool IsInterceptable					{ get{ return false; } }
	public bool IgnoreBlock 					{ get{ return false; } }

	//
	// CombatEffects
	//
	public CombatEffect[] CombatEffects
	{
		get
		{
			if ( m_cachedCombatEffects == null )
				m_cachedCombatEffects	= ( m_neutralEffects != null ) ? m_neutralEffects.GetChildren< CombatEffect > ().ToArray () : transform.GetChildren < CombatEffect > ().ToArray ();
			return m_cachedCombatEffects;
		}
	}

	public bool CanDodge
	{
		get { return m_canDodge; }
	}

	public bool HasHit
	{
		get { return m_hasHit; }
	}

	public Mode MeleeMode
	{
		get { return m_mode; }
	}
}
