/*
 * Applies the effect's modifiers only if, at activation, the target's buff count for this effect
 * equals VeteranStacks exactly; deactivation reverts nothing in this class.
 */
using UnityEngine;

public class CombatBuffVeteransRing : CombatBuff
{
	public CombatBuffVeteransRing(CombatEffectBuffVeteransRing a_effect, Controller a_targetController) :
		base(a_effect, a_targetController)
	{
	}

	protected CombatEffectBuffVeteransRing Effect
	{
		get
		{
			return base.Effect as CombatEffectBuffVeteransRing;
		}
	}

	protected override void OnActivate()
	{
		if (this.TargetController.GetBuffCount(this.Effect) == this.Effect.VeteranStacks)
		{
			this.ApplyEffects();
		}
	}

	protected override void OnDeactivate()
	{ }
}
