/*
 * Applies a CombatApplicantManual while the trap's cycle progress lies strictly between two
 * thresholds, and reverts it outside that window. An optional effect from the owning trap's effect
 * set plays on each change. The trap drives this through OnUpdate, and m_applied records the
 * current state so each crossing acts only once; Apply and Revert also check that flag themselves.
 * Disabling the component reverts any effect that is still applied.
 */
using UnityEngine;
using Fentera;

namespace Fentera.Traps
{
	/// <summary>
	/// Component used to control CombatApplicantManual via a TrapComponent.
	/// </summary>
	public class TrapCombatApplicantComponent : TrapComponentBase
	{
		[SerializeField]
		[Range(0f, 1f)]
		private float m_activateAlpha;

		[SerializeField]
		[Range(0f, 1f)]
		private float m_deactivateAlpha = 1f;

		[SerializeField]
		private string m_activateEffect;

		[SerializeField]
		private string m_deactivateEffect;

		protected Trap Trap
		{
			get { return GetComponent<Trap>() ?? ObjectUtils.GetParent<Trap>(transform.parent); }
		}

		private Model Model
		{
			get { return ModelUtils.GetModel<Trap>(Trap); }
		}

		private EffectSet EffectSet
		{
			get { return EffectUtils.GetEffectSet<Trap>(Trap); }
		}

		private CombatApplicantManual CombatApplicant
		{
			get { return GetComponent<CombatApplicantManual>() ?? ObjectUtils.GetParent<CombatApplicantManual>(transform.parent); }
		}

		private bool m_applied;

		public override void OnUpdate(float a_alpha)
		{
			// Both bounds are exclusive: with 0 and 1, alpha 0.5 applies, while alpha of exactly 0
			// or 1 reverts.
			if( a_alpha > m_activateAlpha && a_alpha < m_deactivateAlpha )
			{
				if( !m_applied )
				{
					Apply();
				}
			}
			else
			{
				if( m_applied )
				{
					Revert();
				}
			}
		}

		public override void OnDisable()
		{
			Revert();
		}

		private void Apply()
		{
			if( m_applied ) return;

			m_applied = true;

			// The applicant is applied to whatever its GetTarget(null) returns, and this
			// component's transform is passed along with it.
			CombatApplicant.Apply(CombatApplicant.GetTarget(null), transform);

			if (!string.IsNullOrEmpty(m_activateEffect))
			{
				EffectSet.Trigger(m_activateEffect, Model, null, EffectController.EffectChannel.None);
			}
		}

		private void Revert()
		{
			if( !m_applied ) return;

			m_applied = false;

			CombatApplicant.Revert( CombatApplicant.GetTarget(null) );

			if( !string.IsNullOrEmpty(m_deactivateEffect) )
			{
				EffectSet.Trigger(m_deactivateEffect, Model, null, EffectController.EffectChannel.None);
			}
		}
	}
}
