/*
 * Runs a one-shot trap: while loaded, a target from a matching team entering the trigger collider
 * starts the trigger clip, and after m_activationTime seconds Activate plays the close clip, swaps
 * the open collider for the closed one and picks Hit or Miss. Hit is chosen only if the
 * CombatApplicantTrigger has targets at that moment, not by who set the trap off. A hit applies
 * the combat applicant once; a miss makes the body non-kinematic and throws it with random force
 * and spin. m_state moves from loaded to activating, then to closed or misfired, and nothing in
 * this class sets it back.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;

namespace Fentera.Traps
{
	public class BearTrap : MonoBehaviour
	{
		[Header("General Settings")]
		[SerializeField, Range(0, 10)]
		float m_activationTime = 1f;

		/// <summary>
		/// Compared by bitwise AND with the target's team, so a target matches when it shares at
		/// least one flag.
		/// </summary>
		[SerializeField]
		TeamType m_targetTeam = TeamType.All;

		/// <summary>
		/// Misfire impulse is drawn between min and max and applied straight up.
		/// </summary>
		[SerializeField,Range(0,100)]
		float m_misfireForceMin = 2;

		[SerializeField, Range(0, 100)]
		float m_misfireForceMax = 6;

		/// <summary>
		/// Each torque axis is drawn on its own from the range of minus to plus this value.
		/// </summary>
		[SerializeField, Range(0, 150)]
		float m_misfireTorqueMax = 80;

		[Header("Effects")]
		[SerializeField]
		private string m_onActivateEffect = "activate";

		[SerializeField]
		private string m_onTriggerEffect = "trigger";

		[SerializeField]
		private string m_onHitEffect = "hit";

		[SerializeField]
		private string m_onMissEffect = "miss";

		[SerializeField]
		private string m_onPhysicsImpactHardEffect = "physics_impact_hard";

		[SerializeField]
		private string m_onPhysicsImpactSoftEffect = "physics_impact_soft";

		[SerializeField]
		Rigidbody m_rigidBody;

		[SerializeField]
		Animator m_animator;

		[SerializeField]
		AnimationClip m_closeAnimationClip;

		[SerializeField]
		AnimationClip m_triggerAnimationClip;

		[SerializeField]
		Collider m_openCollider;

		[SerializeField]
		Collider m_closedCollider;

		/// <summary>
		/// Seconds after activation before the whole GameObject is deactivated; zero or less keeps
		/// it visible.
		/// </summary>
		[SerializeField]
		float m_hideAfterActivate;


		BearTrapState m_state = BearTrapState.loaded;

		enum BearTrapState
		{
			loaded = 0,
			activating,
			closed,
			misfired,
		}

		bool m_applied = false;

		/// <summary>
		/// Holds the graph of the clip that is playing now; each new clip destroys the old graph
		/// before PlayClip writes a new one here.
		/// </summary>
		PlayableGraph m_playableGraph;

		private Model Model
		{
			get { return ModelUtils.GetModel<BearTrap>(this); }
		}

		private EffectSet EffectSet
		{
			get { return EffectUtils.GetEffectSet<BearTrap>(this); }
		}

		private CombatApplicantTrigger CombatApplicant
		{
			// Looks on this object first, then up from the parent.
			get { return GetComponent<CombatApplicantTrigger>() ?? ObjectUtils.GetParent<CombatApplicantTrigger>(this.transform.parent); }
		}

		void Awake()
		{
			// Kept kinematic until a misfire, so the trap stays still until then.
			if (m_rigidBody)
				m_rigidBody.isKinematic = true;

			// Creates an empty graph so the IsValid checks before each PlayClip have a graph to
			// stop and destroy.
			m_playableGraph = PlayableGraph.Create();
			m_playableGraph.Stop();
			// Starts in the open state: only the open collider is active until Activate swaps
			// them.
			m_closedCollider.enabled = false;
		}

		void OnDestroy()
		{
			if (m_playableGraph.IsValid())
			{
				m_playableGraph.Stop();
				m_playableGraph.Destroy();
			}
		}

		void OnDisable()
		{
			if (m_playableGraph.IsValid())
			{
				m_playableGraph.Stop();
				m_playableGraph.Destroy();
			}
		}

		void OnApplicationQuit()
		{
			if (m_playableGraph.IsValid())
			{
				m_playableGraph.Stop();
				m_playableGraph.Destroy();
			}
		}

		private void OnTriggerEnter(Collider other)
		{
			// Ignores every entry once the trap has left the loaded state, so it fires at most
			// once.
			if (m_state != BearTrapState.loaded)
				return;

			// The hit collider may be a child, so the Destroyable is searched up from it, and its
			// Targetable must sit on that same object.
			Destroyable D = ObjectUtils.GetParent<Destroyable>(other.transform);
			if (D == null)
				return;

			Targetable T = D.GetComponent<Targetable>();
			if (T == null)
				return;

			if ((T.Team & m_targetTeam) == 0)
				return;

			Trigger();
		}

		void Trigger()
		{
			// Set before anything else so that further trigger entries are rejected at once.
			m_state = BearTrapState.activating;

			if(!string.IsNullOrEmpty(m_onTriggerEffect) && EffectSet)
			{
				EffectSet.Trigger(m_onTriggerEffect, this.Model);
			}
			if (m_playableGraph.IsValid())
			{
				m_playableGraph.Stop();
				m_playableGraph.Destroy();
			}
			AnimationPlayableUtilities.PlayClip(m_animator, m_triggerAnimationClip, out m_playableGraph);

			StartCoroutine(WaitForactivation());
		}

		IEnumerator WaitForactivation()
		{
			yield return new WaitForSeconds(m_activationTime);
			Activate();
		}

		void Activate()
		{
			if (!string.IsNullOrEmpty(m_onActivateEffect) && EffectSet)
			{
				EffectSet.Trigger(m_onActivateEffect, this.Model);
			}
			if (m_playableGraph.IsValid())
			{
				m_playableGraph.Stop();
				m_playableGraph.Destroy();
			}
			AnimationPlayableUtilities.PlayClip(m_animator, m_closeAnimationClip, out m_playableGraph);
			m_openCollider.enabled = false;
			m_closedCollider.enabled = true;

			// Decides from the applicant's targets as they stand after the activation delay, so a
			// target that has left by then counts as a miss.
			if (CombatApplicant.Targets.Count > 0)
			{
				Hit();
			}
			else
			{
				Miss();
			}

			if (m_hideAfterActivate > 0f)
			{
				// Invoke looks the method up by name, so renaming HideTrap breaks this call.
				Invoke("HideTrap", m_hideAfterActivate);
			}
		}

		void HideTrap()
		{
			gameObject.SetActive(false);
		}

		void Hit()
		{
			m_state = BearTrapState.closed;
			
			if(!string.IsNullOrEmpty(m_onHitEffect) && EffectSet )
			{
				EffectSet.Trigger(m_onHitEffect, this.Model);
			}
			ApplyCombatApplicant();
		}
		
		void Miss()
		{
			m_state = BearTrapState.misfired;

			if(!string.IsNullOrEmpty(m_onMissEffect) && EffectSet)
			{
				EffectSet.Trigger(m_onMissEffect, this.Model);
			}

			if (m_rigidBody)
			{
				m_rigidBody.isKinematic = false;
				m_rigidBody.AddForce(Vector3.up * Random.Range(m_misfireForceMin, m_misfireForceMax), ForceMode.Impulse);
				m_rigidBody.AddTorque(new Vector3(Random.Range(-m_misfireTorqueMax, m_misfireTorqueMax), Random.Range(-m_misfireTorqueMax, m_misfireTorqueMax), Random.Range(-m_misfireTorqueMax, m_misfireTorqueMax)));
			}

		}

		void ApplyCombatApplicant()
		{
			// m_applied is never cleared, so the combat effect is applied at most once for each
			// trap instance.
			if (m_applied)
				return;
			m_applied = true;

			// The flag is raised and lowered in the same call, so the applicant acts only on this
			// one call.
			CombatApplicant.ApplyToTargets = true;
			CombatApplicant.ApplyToTargets = false;
		}

		void OnCollisionEnter(Collision collision)
		{
			// Relative speed is used as the measure of impact: above 3.5 plays the hard effect,
			// above 0.2 the soft one, and anything slower plays nothing. For example, 2.0 gives
			// the soft effect and 5.0 the hard one.
			float impactForce = collision.relativeVelocity.magnitude;

			if (impactForce > 3.5f)
			{
				if (!string.IsNullOrEmpty(m_onPhysicsImpactHardEffect) && EffectSet)
				{
					EffectSet.Trigger(m_onPhysicsImpactHardEffect, this.Model);
				}
			}
			else if(impactForce > 0.2f && !string.IsNullOrEmpty(m_onPhysicsImpactSoftEffect) && EffectSet)
			{
				EffectSet.Trigger(m_onPhysicsImpactSoftEffect, this.Model);
			}
		}
	}
}
