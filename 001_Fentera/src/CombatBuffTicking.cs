/*
 * Applies the effect's modifiers once every Interval seconds, catching up on missed ticks within
 * one update. It deactivates after Ticks applications when Ticks is positive.
 */
using UnityEngine;

public class CombatBuffTicking : CombatBuff
{
	private float m_time;
	private int m_ticks;

	public CombatBuffTicking(CombatEffectBuff a_effect, Controller a_targetController) :
		base(a_effect, a_targetController)
	{
		// Example: with Interval 1 and InitalDelay 3 at time 0, m_time is 2, so the first tick
		// comes after time 3.
		this.m_time = Time.time + (this.Effect.InitalDelay > 0f ? this.Effect.InitalDelay - this.Effect.Interval : 0f);
	}

	protected CombatEffectBuffTicking Effect
	{
		get
		{
			return base.Effect as CombatEffectBuffTicking;
		}
	}

	protected override void OnUpdate()
	{
		while (Time.time - this.m_time > this.Effect.Interval)
		{
			this.ApplyEffects();
			this.m_time += this.Effect.Interval;
			++this.m_ticks;

			if (this.Effect.Ticks > 0f && this.m_ticks >= this.Effect.Ticks)
			{
				this.Deactivate();
				break;
			}
		}
	}
}
