/*
 * Applies the effect's modifiers on activation and reverts them on deactivation. It has no timer,
 * event hooks or per-frame check, so the buff lasts exactly as long as it stays active.
 */
using UnityEngine;

public class CombatBuffRingOfJustice : CombatBuff
{
	public CombatBuffRingOfJustice(CombatEffectBuffRingOfJustice a_effect, Controller a_targetController) :
		base(a_effect, a_targetController)
	{
	}

	protected CombatEffectBuffRingOfJustice Effect
	{
		get
		{
			return base.Effect as CombatEffectBuffRingOfJustice;
		}
	}

	protected override void OnActivate()
	{
		EquipmentCard card = Equipment.GetCard((CombatEffect)this.Effect);

		this.ApplyEffects();
	}
	
	protected override void OnDeactivate()
	{
		EquipmentCard card = Equipment.GetCard((CombatEffect)this.Effect);

		this.RevertEffects();
	}
}
