/*
 * Keeps the effects applied while the target controller stays in the disabled state the effect
 * names, checking it on each update and deactivating once that state ends.
 */
using UnityEngine;

public class CombatBuffDisabled : CombatBuff
{
	public CombatBuffDisabled(CombatEffectBuffDisabled a_effect, Controller a_targetController)
		:base(a_effect, a_targetController)
	{
	}

	protected new CombatEffectBuffDisabled Effect
	{
		get { return base.Effect as CombatEffectBuffDisabled; }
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
		// A state with no case here is never checked, so such a buff ends only when Deactivate is
		// called elsewhere.
		switch (Effect.State)
		{
			case DisabledState.Stunned:
				if (!TargetController.IsStunned(0f))
				{
					Deactivate();
				}
				break;

			case DisabledState.Prone:
				if (!TargetController.IsProne(0f))
				{
					Deactivate();
				}
				break;
			case DisabledState.Frozen:
				if (!TargetController.IsFrozen(0f))
				{
					Deactivate();
				}
				break;
			case DisabledState.Snared:
				if (!TargetController.IsSnared(0f))
				{
					Deactivate();
				}
				break;
		}
	}
}
