/*
 * Applies the effect's modifiers until the target's OnHit or OnHitBy delegate fires or the
 * duration runs out, whichever comes first. The duration clock starts at construction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CombatBuffNonCombatant : CombatBuff
{
	private float m_time;
	private float m_duration;

	public CombatBuffNonCombatant(CombatEffectBuffNonCombatant a_effect, Controller a_targetController) :
		base(a_effect, a_targetController)
	{
		this.m_time = Time.time;
		this.m_duration = a_effect.Duration;
	}

	protected CombatEffectBuffNonCombatant Effect
	{
		get
		{
			return base.Effect as CombatEffectBuffNonCombatant;
		}
	}

	protected override void OnActivate()
	{
		Controller targetController = this.TargetController;
		targetController.OnHit = (Controller.HitDelegate)Delegate.Combine(targetController.OnHit, new Controller.HitDelegate(this.OnHit));

		Controller targetController2 = this.TargetController;
		// Both delegates lead to Deactivate, so either event ends the buff.
		targetController2.OnHitBy = (Controller.HitDelegate)Delegate.Combine(targetController2.OnHitBy, new Controller.HitDelegate(OnHitBy));
		
		this.ApplyEffects();
	}

	protected override void OnDeactivate()
	{
		Controller targetController = this.TargetController;
		targetController.OnHit = (Controller.HitDelegate)Delegate.Remove(targetController.OnHit, new Controller.HitDelegate(this.OnHit));

		Controller targetController2 = this.TargetController;
		// Removal matches delegates by target and method, so these new instances remove the
		// handlers added in OnActivate.
		targetController2.OnHitBy = (Controller.HitDelegate)Delegate.Remove(targetController2.OnHitBy, new Controller.HitDelegate(OnHitBy));

		this.RevertEffects();
	}

	protected override void OnUpdate()
	{
		float deltaTime = Time.time - this.m_time;
		// A duration of zero or less turns off the time limit. With Duration 3 set at time 20, the
		// buff ends on the first update after time 23.
		if (this.m_duration > 0f && deltaTime > this.m_duration)
		{
			this.Deactivate();
		}
	}

	private void OnHit(Hit a_hit)
	{
		this.Deactivate();
	}

	private void OnHitBy(Hit a_hit)
	{
		this.Deactivate();
	}
}
