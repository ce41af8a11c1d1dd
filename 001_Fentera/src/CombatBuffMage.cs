/*
 * Applies the effect's modifiers only while the target runs no upper-body action and was not hit
 * within DelayAfterHit seconds. It requires Interval seconds with a free upper body before
 * reapplying them.
 */
using UnityEngine;

public class CombatBuffMage : CombatBuff
{
	private float? m_applyTime;
	private bool m_applied;

	public CombatBuffMage(CombatEffectBuffMage a_effect, Controller a_targetController) :
		base(a_effect, a_targetController)
	{
	}

	protected CombatEffectBuffMage Effect
	{
		get
		{
			return base.Effect as CombatEffectBuffMage;
		}
	}

	protected override void OnActivate()
	{
		this.m_applied = true;
		this.ApplyEffects();
	}

	protected override void OnDeactivate()
	{
		if (this.m_applied)
		{
			this.m_applied = false;
			this.RevertEffects();
		}
	}

	protected override void OnUpdate()
	{
		Actor actor = this.TargetController.GetComponent<Actor>();
		bool canApply = actor.RunningActionUpperBody == null;
		// Example: with DelayAfterHit 2 and a last hit at time 10, this stays true until time 12
		// passes.
		bool afterHitDelay = (Time.time - this.TargetController.LastHitByTime) <= this.Effect.DelayAfterHit;

		if (!canApply || afterHitDelay)
		{
			if (!canApply)
			{
				this.m_applyTime = null;
			}
			if (this.m_applied)
			{
				this.m_applied = false;
				this.RevertEffects();
				return;
			}
		}

		if (canApply && !this.m_applied)
		{
			if (!this.m_applyTime.HasValue)
			{
				// A timer started here keeps running through a hit delay; only a running
				// upper-body action resets it to null.
				this.m_applyTime = Time.time + this.Effect.Interval;
			}

			if (this.m_applyTime.Value - Time.time <= 0f && !afterHitDelay)
			{
				this.m_applyTime = null;
				this.m_applied = true;
				this.ApplyEffects();
			}
		}
	}
}
