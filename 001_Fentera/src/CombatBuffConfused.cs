/*
 * Keeps the effects applied until the target's team is back to its initial team, which is checked
 * on each update.
 */
using UnityEngine;

public class CombatBuffConfused : CombatBuff
{
	public CombatBuffConfused(CombatEffectBuffConfused a_effect, Controller a_targetController)
		:base(a_effect, a_targetController)
	{
	}

	protected new CombatEffectBuffConfused Effect
	{
		get { return base.Effect as CombatEffectBuffConfused; }
	}

	protected override void OnActivate()
	{
		ApplyEffects();
	}

	protected override void OnDeactivate()
	{
		RevertEffects();
	}

	protected override void OnUpdate()
	{
		Targetable target = Target;
		// If the team already equals the initial team at the first update, the buff ends at once.
		if (target.Team == target.InitialTeam)
		{
			Deactivate();
		}
	}
}
