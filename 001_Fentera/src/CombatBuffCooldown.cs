/*
 * On each update, applies or reverts its effects depending on whether the player's weapon or
 * artifact ability is cooling down, matched against the effect's condition. m_applied keeps apply
 * and revert paired, so each one runs only when the wanted state changes.
 */
using UnityEngine;

public class CombatBuffCooldown : CombatBuff
{
	private bool m_applied;

	public CombatBuffCooldown(CombatEffectBuffCooldown a_effect, Controller a_targetController)
		:base(a_effect, a_targetController)
	{
	}

	protected new CombatEffectBuffCooldown Effect
	{
		get { return base.Effect as CombatEffectBuffCooldown; }
	}

	protected override void OnDeactivate()
	{
		// Reverts only when the effects are applied; nothing is applied at activation, so the
		// first update decides.
		if (m_applied)
		{
			m_applied = false;
			RevertEffects();
		}
	}

	protected override void OnUpdate()
	{
		// Stays false for a controller that isn't a PlayerController or has no matching ability,
		// so any applied effects are reverted.
		bool wantToApply = false;
		PlayerController player = TargetController as PlayerController;
		if (player != null)
		{
			if ((Effect.CooldownAbility & CombatEffectBuffCooldown.Ability.Weapon) != 0)
			{
				Weapon weapon = player.Inventory.Weapon;
				if (weapon != null)
				{
					Ability ability = weapon.GetComponent<Ability>();
					if (ability != null)
					{
						if (ability.IsCoolingDown)
						{
							wantToApply = Effect.CooldownCondition == CombatEffectBuffCooldown.Condition.NotAvailable;
						}
						else
						{
							wantToApply = Effect.CooldownCondition == CombatEffectBuffCooldown.Condition.Available;
						}
					}
				}
			}
			// When both flags are set and the artifact has an ability, the artifact's result
			// replaces the weapon's.
			if ((Effect.CooldownAbility & CombatEffectBuffCooldown.Ability.Artifact) != 0)
			{
				Artifact artifact = player.Inventory.Artifact;
				if (artifact != null)
				{
					Ability ability = artifact.GetComponent<Ability>();
					if (ability != null)
					{
						if (ability.IsCoolingDown)
						{
							wantToApply = Effect.CooldownCondition == CombatEffectBuffCooldown.Condition.NotAvailable;
						}
						else
						{
							wantToApply = Effect.CooldownCondition == CombatEffectBuffCooldown.Condition.Available;
						}
					}
				}
			}
		}

		if (wantToApply != m_applied)
		{
			m_applied = wantToApply;
			if (m_applied)
			{
				ApplyEffects();
			}
			else
			{
				RevertEffects();
			}
		}
	}
}
