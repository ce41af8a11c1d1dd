/*
 * Applies its effects again every Effect.Interval seconds until the controller's count for
 * Effect.KeyCount reaches zero. A key event, if one is named, reverts them and moves the timeline
 * later.
 */
using UnityEngine;

public class CombatBuffCountAndTick : CombatBuff
{
	private float m_time;

	public CombatBuffCountAndTick(CombatEffectBuff a_effect, Controller a_targetController)
		:base(a_effect, a_targetController)
	{
		m_time = Time.time;
	}

	protected new CombatEffectBuffCountAndTick Effect
	{
		get { return base.Effect as CombatEffectBuffCountAndTick; }
	}

	protected override void OnUpdate()
	{
		// test if this buff is depleted 
		if (TargetController.GetKeyCount(Effect.KeyCount) == 0)
		{
			Deactivate();
		}
		else
		{
			// apply effect on our internal timeline
			while (Time.time - m_time > Effect.Interval)
			{
				ApplyEffects();
				m_time += Effect.Interval;
			}
		}
	}

	protected override void OnActivate()
	{
		string resetIntervalEvent = Effect.ResetIntervalEvent;
		if (!string.IsNullOrEmpty(resetIntervalEvent))
		{
			TargetController.AddKeyEvent(resetIntervalEvent, OnResetInterval);
		}
	}

	protected override void OnDeactivate()
	{
		string resetIntervalEvent = Effect.ResetIntervalEvent;
		if (!string.IsNullOrEmpty(resetIntervalEvent))
		{
			TargetController.RemoveKeyEvent(resetIntervalEvent, OnResetInterval);
		}
	}

	void OnResetInterval()
	{
		// removes effects and apply them again more quickly
		RevertEffects();
		// Example: a reset at time 20 with IntervalBuffer 0.5 and Interval 1 sets m_time to 20.5,
		// so the next application comes after 21.5.
		m_time = Time.time + Effect.IntervalBuffer;
	}
}
