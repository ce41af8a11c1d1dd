/*
 * Applies the effect's modifiers until the target's OnHit delegate fires or the duration set at
 * construction runs out, then unhooks the handler and reverts the modifiers on deactivation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CombatBuffPacifist : CombatBuff
{
	private float m_time;
	private float m_duration;

	public CombatBuffPacifist(CombatEffectBuffPacifist a_effect, Controller a_targetController) :
		base(a_effect, a_targetController)
	{
		this.m_time = Time.time;
		this.m_duration = a_effect.Duration;
	}

	protected CombatEffectBuffPacifist Effect
	{
		get
		{
			return base.Effect as CombatEffectBuffPacifist;
		}
	}

	protected override void OnActivate()
	{
		Controller targetController = this.TargetController;
		targetController.OnHit = (Controller.HitDelegate)Delegate.Combine(targetController.OnHit, new Controller.HitDelegate(this.OnHit));
		
		this.ApplyEffects();
	}

	protected override void OnDeactivate()
	{
		Controller targetController = this.TargetController;
		targetController.OnHit = (Controller.HitDelegate)Delegate.Remove(targetController.OnHit, new Controller.HitDelegate(this.OnHit));
		
		this.RevertEffects();
	}

	protected override void OnUpdate()
	{
		float deltaTime = Time.time - this.m_time;
		// A duration of zero or less means only a hit ends the buff; otherwise it ends on the
		// first update strictly after Duration seconds.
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
