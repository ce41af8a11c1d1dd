/*
 * Keeps the target untargetable while the effect's modifiers are applied, and ends the buff when
 * its duration runs out or when the target's OnHit delegate fires. OnActivate hooks OnHit and
 * disables Targetable, and OnDeactivate undoes both the same way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CombatBuffEthereal : CombatBuff
{
	private float m_time;
	private float m_duration;

	public CombatBuffEthereal(CombatEffectBuffEthereal a_effect, Controller a_targetController) :
		base(a_effect, a_targetController)
	{
		// The clock starts at construction, not at activation: with Duration 5 and construction at
		// time 10, the first update after time 15 deactivates the buff.
		this.m_time = Time.time;
		this.m_duration = a_effect.Duration;
	}

	protected CombatEffectBuffEthereal Effect
	{
		get
		{
			return base.Effect as CombatEffectBuffEthereal;
		}
	}

	protected override void OnActivate()
	{
		Controller targetController = this.TargetController;
		targetController.OnHit = (Controller.HitDelegate)Delegate.Combine(targetController.OnHit, new Controller.HitDelegate(this.OnHit));

		Targetable targetable = this.TargetController.GetComponent<Targetable>();
		if (targetable != null)
		{
			targetable.enabled = false;
		}

		this.ApplyEffects();
	}

	protected override void OnDeactivate()
	{
		Controller targetController = this.TargetController;
		// Delegate.Remove matches on target and method, so this fresh delegate removes the one
		// added in OnActivate.
		targetController.OnHit = (Controller.HitDelegate)Delegate.Remove(targetController.OnHit, new Controller.HitDelegate(this.OnHit));

		Targetable targetable = this.TargetController.GetComponent<Targetable>();
		if (targetable != null)
		{
			targetable.enabled = true;
		}

		this.RevertEffects();
	}

	protected override void OnUpdate()
	{
		float deltaTime = Time.time - this.m_time;
		if (this.m_duration > 0f && deltaTime > this.m_duration)
		{
			this.Deactivate();
		}
	}

	private void OnHit(Hit a_hit)
	{
		this.Deactivate();
	}
}
