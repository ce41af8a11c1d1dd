using UnityEngine;

/// <summary>
/// Helpers shared by the attacks: source info, the container an effect chain started from, and the
/// warning effects of melee and ranged attacks.
/// </summary>
public static class CombatUtils
{
	private const string k_meleeEffect = "melee";
	private const string k_rangedEffect = "ranged";

	public static CombatSourceInfo GetCombatSourceInfo(Targetable a_source, CombatSource a_combatSource)
	{
		if (a_source == null)
		{
			return null;
		}

		Controller controller = a_source.GetComponent<Controller>();
		return controller != null ? controller.GetCombatSourceInfo(a_combatSource) : null;
	}

	/// <summary>
	/// Effects can hold effects; this returns the attack, ability or applicant the chain started from.
	/// </summary>
	public static ICombatEffectContainer GetTopContainer(ICombatEffectContainer a_container)
	{
		ICombatEffectContainer container = a_container;
		CombatEffect effect = container as CombatEffect;
		while (effect != null && effect.Container != null && !ReferenceEquals(effect.Container, effect))
		{
			container = effect.Container;
			effect = container as CombatEffect;
		}
		return container;
	}

	/// <summary>
	/// Direct attacks (no effect between) always reach protection; nested effects only when they say
	/// so.
	/// </summary>
	public static bool CanAffectProtection(CombatEffect a_effect)
	{
		return a_effect == null || a_effect.AffectsProtection;
	}

	public static void StartMeleeEffect(EffectSet a_effectSet, Model a_model, bool a_counterable = true)
	{
		TriggerWarning(a_effectSet, a_model, k_meleeEffect, a_counterable, "_start");
	}

	public static void StopMeleeEffect(EffectSet a_effectSet, Model a_model, bool a_counterable = true)
	{
		TriggerWarning(a_effectSet, a_model, k_meleeEffect, a_counterable, "_stop");
	}

	public static void StartRangedEffect(EffectSet a_effectSet, Model a_model, bool a_counterable = true)
	{
		TriggerWarning(a_effectSet, a_model, k_rangedEffect, a_counterable, "_start");
	}

	public static void StopRangedEffect(EffectSet a_effectSet, Model a_model, bool a_counterable = true)
	{
		TriggerWarning(a_effectSet, a_model, k_rangedEffect, a_counterable, "_stop");
	}

	private static void TriggerWarning(EffectSet a_effectSet, Model a_model, string a_type, bool a_counterable, string a_suffix)
	{
		if (a_effectSet == null || a_model == null)
		{
			return;
		}

		string effect = a_counterable ? a_type + a_suffix : a_type + "_uncounterable" + a_suffix;
		a_effectSet.Trigger(effect, a_model);
	}
}
