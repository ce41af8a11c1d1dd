/*
 * Keeps the effects applied from activation until the target's Destroyable reports IsDead, then
 * deactivates, which reverts them.
 */
using UnityEngine;

public class CombatBuffAlive : CombatBuff
{
	private Destroyable m_destroyable;

	public CombatBuffAlive(CombatEffectBuffAlive a_effect, Controller a_targetController)
		:base(a_effect, a_targetController)
	{
		// Looked up once, so a Destroyable added later is not seen.
		m_destroyable = a_targetController.GetComponent<Destroyable>();
	}

	protected new CombatEffectBuffAlive Effect
	{
		get { return base.Effect as CombatEffectBuffAlive; }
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
		// A target without a Destroyable cannot die, so the effect stays on.
		if (m_destroyable != null && m_destroyable.IsDead)
		{
			Deactivate();
		}
	}
}
