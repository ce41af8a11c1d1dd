/*
 * Applies the effect's modifiers on activation and deactivates on the first update where the
 * tracked effect's Amount is strictly greater than Value; an equal Amount keeps the buff active.
 */
using UnityEngine;

public class CombatBuffTracked : CombatBuff
{
	public CombatBuffTracked(CombatEffectBuffTracked a_effect, Controller a_targetController) :
		base(a_effect, a_targetController)
	{
	}

	protected CombatEffectBuffTracked Effect
	{
		get
		{
			return base.Effect as CombatEffectBuffTracked;
		}
	}

	protected override void OnActivate()
	{
		this.ApplyEffects();
	}

	protected override void OnDeactivate()
	{
		this.RevertEffects();
	}

	protected override void OnUpdate()
	{
		if (this.Effect.TrackEffect.Amount > this.Effect.Value)
		{
			this.Deactivate();
		}
	}

	private void OnHitBy(ICombatEffectContainer a_container, Targetable a_target, bool a_blocked)
	{
		this.Deactivate();
	}
}
