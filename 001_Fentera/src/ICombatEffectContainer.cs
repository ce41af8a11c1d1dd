/*
 * Describes one source of combat effects: who caused it, its model, effect set and effects, source
 * info, category and stage, and whether it can be blocked or intercepted or ignores blocks.
 */
using UnityEngine;

public interface ICombatEffectContainer
{
	Targetable Source { get; }

	Model Model { get; }

	EffectSet EffectSet { get; }

	CombatEffect[] CombatEffects { get; }

	CombatSourceInfo CombatSourceInfo { get; }

	CombatCategory Category { get; }

	CombatStage Stage { get; }

	bool IsBlockable { get; }

	bool IsInterceptable { get; }

	bool IgnoreBlock { get; }
}
