/*
 * Applies the effect's modifiers for a duration the effect computes for this target. On expiry it
 * posts the effect's ElapseEvent, if one is set, before deactivating.
 */
using UnityEngine;

public class CombatBuffTimed : CombatBuff
{
	private float m_time;
	private float m_duration;

	public CombatBuffTimed(CombatEffectBuffTimed a_effect, Controller a_targetController) :
		base(a_effect, a_targetController)
	{
		this.m_time = Time.time;
		this.m_duration = a_effect.GetDuration(a_targetController.GetComponent<Targetable>());
	}

	protected CombatEffectBuffTimed Effect
	{
		get
		{
			return base.Effect as CombatEffectBuffTimed;
		}
	}

	protected override void OnActivate()
	{
		this.ApplyEffects();
	}

	protected override void OnDeactivate()
	{
		this.RevertEffects();
	}

	protected override void OnUpdate()
	{
		float deltaTime = Time.time - this.m_time;
		if (this.m_duration > 0f && deltaTime > this.m_duration)
		{
			// The event is posted only on expiry, not when the buff ends some other way; a
			// duration of zero or less never expires.
			if (!string.IsNullOrEmpty(this.Effect.ElapseEvent))
			{
				this.TargetController.PostCombatEvent(this.Effect, this.Effect.ElapseEvent);
			}

			this.Deactivate();
		}
	}
}
