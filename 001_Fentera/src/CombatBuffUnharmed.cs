/*
 * Applies the effect's modifiers until the target meets a snare attempt or, depending on whether
 * it has a Destroyable, a damage attempt or a hit. Activation and deactivation choose their
 * delegates with the same Destroyable check, so the handler that was added is the one removed.
 */
using System.Collections.Generic;
using UnityEngine;

public class CombatBuffUnharmed : CombatBuff
{
	public CombatBuffUnharmed(CombatEffectBuffUnharmed a_effect, Controller a_targetController) :
		base(a_effect, a_targetController)
	{
	}

	protected CombatEffectBuffUnharmed Effect
	{
		get
		{
			return base.Effect as CombatEffectBuffUnharmed;
		}
	}

	protected override void OnActivate()
	{
		Controller targetController = this.TargetController;
		targetController.OnSnareAttempt = (Controller.DisableDelegate)System.Delegate.Combine(targetController.OnSnareAttempt, new Controller.DisableDelegate(this.OnSnareAttempt));

		Destroyable destroyable = this.TargetController.GetComponent<Destroyable>();
		// With a Destroyable, damage attempts end the buff and OnHitBy is left unhooked; without
		// one, OnHitBy takes its place.
		if (destroyable != null)
		{
			destroyable.OnDamageAttempted = (Destroyable.DamageDelegate)System.Delegate.Combine(destroyable.OnDamageAttempted, new Destroyable.DamageDelegate(this.OnDamageAttempted));
		}
		else
		{
			Controller targetController2 = this.TargetController;
			targetController2.OnHitBy = (Controller.HitDelegate)System.Delegate.Combine(targetController2.OnHitBy, new Controller.HitDelegate(this.OnHitBy));
		}

		this.ApplyEffects();
	}

	protected override void OnDeactivate()
	{
		Controller targetController = this.TargetController;
		// Delegate.Remove matches on target and method, so a fresh delegate removes the handler
		// added in OnActivate.
		targetController.OnSnareAttempt = (Controller.DisableDelegate)System.Delegate.Remove(targetController.OnSnareAttempt, new Controller.DisableDelegate(this.OnSnareAttempt));

		// This check must see the same Destroyable state as OnActivate did, or the matching
		// handler is not removed.
		Destroyable destroyable = this.TargetController.GetComponent<Destroyable>();
		if (destroyable != null)
		{
			destroyable.OnDamageAttempted = (Destroyable.DamageDelegate)System.Delegate.Remove(destroyable.OnDamageAttempted, new Destroyable.DamageDelegate(this.OnDamageAttempted));
		}
		else
		{
			Controller targetController2 = this.TargetController;
			targetController2.OnHitBy = (Controller.HitDelegate)System.Delegate.Remove(targetController2.OnHitBy, new Controller.HitDelegate(this.OnHitBy));
		}

		this.RevertEffects();
	}

	private void OnHitBy(Hit a_hit)
	{
		this.Deactivate();
	}

	private void OnSnareAttempt(ICombatEffectContainer a_container, Controller a_controller)
	{
		this.Deactivate();
	}

	private void OnDamageAttempted(Destroyable a_destroyable, Destroyable.Damage a_damage)
	{
		this.Deactivate();
	}
}
