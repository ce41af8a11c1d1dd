/*
 * Applies the effect's modifiers while the buff is active and drives a hunter-vision shader on the
 * target's model materials. It turns on the HUNTER_VISION_ON keyword and sets
 * _HunterVisionStrength to the target's HealthRatio. The materials are collected once at
 * construction, and every damage or heal event from the target's Destroyable refreshes the value
 * on all of them. Deactivation unhooks the events, reverts the modifiers and turns the keyword
 * off.
 */
using System;
using System.Collections.Generic;

public class CombatBuffHuntersBlade : CombatBuff
{
	private List<UnityEngine.Material> m_targetMaterials;

	public CombatBuffHuntersBlade(CombatEffectBuffHuntersBlade a_effect, Controller a_targetController) :
		base(a_effect, a_targetController)
	{
		Model model = ModelUtils.GetModel<Controller>(a_targetController);
		// The material list is fixed here and reused for the buff's whole life.
		this.m_targetMaterials = ShaderProperty.GetTargetMats(model, a_effect.MultiNodes);
	}

	protected CombatEffectBuffHuntersBlade Effect
	{
		get
		{
			return base.Effect as CombatEffectBuffHuntersBlade;
		}
	}

	protected override void OnActivate()
	{
		Destroyable destroyable = this.TargetController.GetComponent<Destroyable>();
		if (destroyable != null)
		{
			destroyable.OnDamaged = (Destroyable.DamageDelegate)Delegate.Combine(destroyable.OnDamaged, new Destroyable.DamageDelegate(this.OnDamaged));
			destroyable.OnHealed = (Destroyable.HealDelegate)Delegate.Combine(destroyable.OnHealed, new Destroyable.HealDelegate(this.OnHealed));
		}

		this.ApplyEffects();
		this.SetShaderKeyword(true);
		if (destroyable != null)
		{
			// Sets the strength once on activation, because the damage and heal events only report
			// later changes; without a Destroyable the value is never set.
			this.OnHealthChanged(destroyable);
		}
	}

	protected override void OnDeactivate()
	{
		Destroyable destroyable = this.TargetController.GetComponent<Destroyable>();
		if (destroyable != null)
		{
			destroyable.OnDamaged = (Destroyable.DamageDelegate)Delegate.Remove(destroyable.OnDamaged, new Destroyable.DamageDelegate(this.OnDamaged));
			destroyable.OnHealed = (Destroyable.HealDelegate)Delegate.Remove(destroyable.OnHealed, new Destroyable.HealDelegate(this.OnHealed));
		}

		this.RevertEffects();
		this.SetShaderKeyword(false);
	}

	private void OnDamaged(Destroyable a_destroyable, Destroyable.Damage a_damage)
	{
		this.OnHealthChanged(a_destroyable);
	}

	private void OnHealed(Destroyable a_destroyable, Destroyable.Heal a_heal)
	{
		this.OnHealthChanged(a_destroyable);
	}

	private void OnHealthChanged(Destroyable a_destroyable)
	{
		// An empty material list makes this loop and SetShaderKeyword do nothing.
		for (int matIndex = 0; matIndex < this.m_targetMaterials.Count; ++matIndex)
		{
			UnityEngine.Material mat = this.m_targetMaterials[matIndex];
			mat.SetFloat("_HunterVisionStrength", a_destroyable.HealthRatio);
		}
	}

	private void SetShaderKeyword(bool a_enable)
	{
		for (int matIndex = 0; matIndex < this.m_targetMaterials.Count; ++matIndex)
		{
			UnityEngine.Material mat = this.m_targetMaterials[matIndex];
			if (a_enable)
			{
				mat.EnableKeyword("HUNTER_VISION_ON");
			}
			else
			{
				mat.DisableKeyword("HUNTER_VISION_ON");
			}
		}
	}
}
