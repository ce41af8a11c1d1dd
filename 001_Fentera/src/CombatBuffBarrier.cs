using UnityEngine;

/// <summary>
/// Absorbs up to m_amount damage, ending when the amount is used up or the duration passes.
/// </summary>
public class CombatBuffBarrier : CombatBuff
{
	private float m_time;
	private float m_duration;
	private float m_amount;

	public CombatBuffBarrier(CombatEffectBuffBarrier a_effect, Controller a_targetController)
		:base(a_effect,a_targetController)
	{
		m_time = Time.time;
		m_duration = a_effect.Duration;
		m_amount = a_effect.Amount;
	}

	protected new CombatEffectBuffBarrier Effect
	{
		get { return base.Effect as CombatEffectBuffBarrier; }
	}

	protected override void OnActivate()
	{
		// hook the barrier into the controller's damage flow
		Destroyable dest = TargetController.GetComponent<Destroyable>();
		if (dest != null)
		{
			dest.ModifyDamage += ModifyDamage;
		}

		ApplyEffects();
	}

	protected override void OnDeactivate()
	{
		// unhook the barrier into the controller's damage flow
		Destroyable dest = TargetController.GetComponent<Destroyable>();
		if (dest != null)
		{
			dest.ModifyDamage -= ModifyDamage;
		}

		RevertEffects();
	}

	protected override void OnUpdate()
	{
		float time = Time.time - m_time;
		// A zero or negative duration means the barrier never times out.
		if (m_duration > 0f && time > m_duration)
		{
			Deactivate();
		}
	}

	void ModifyDamage(ref float a_damage)
	{
		// skip if no damage
		if ((a_damage) <= 0)
		{
			return;
		}

		// get amount of damage that shouldn't be blocked
		float newDamage = Mathf.Max(0, a_damage - m_amount);
		
		// reduce how much more damage we can block
		m_amount -= a_damage - newDamage;

		// send back new damage
		a_damage = newDamage;
		
		// test if this buff is depleted 
		if (m_amount <= 0)
		{
			Deactivate();
		}
	}
}
