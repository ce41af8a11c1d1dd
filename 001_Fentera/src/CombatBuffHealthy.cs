/// <summary>
/// Applies the effect's modifiers only while the target's current health equals its maximum,
/// reverts them when health drops, and reapplies them when health is full again. m_applied records
/// whether the modifiers are in place, so apply and revert always alternate.
/// </summary>
public class CombatBuffHealthy : CombatBuff
{
	private bool m_applied;

	public CombatBuffHealthy(CombatEffectBuffHealthy a_effect, Controller a_targetController) :
		base(a_effect, a_targetController)
	{ }

	protected CombatEffectBuffHealthy Effect
	{
		get
		{
			return base.Effect as CombatEffectBuffHealthy;
		}
	}

	protected override void OnActivate()
	{
		Destroyable destroyable = this.TargetController.GetComponent<Destroyable>();
		if (destroyable != null)
		{
			destroyable.OnHealthChanged = (Destroyable.HealthChangeDelegate)System.Delegate.Combine(destroyable.OnHealthChanged, new Destroyable.HealthChangeDelegate(this.OnHealthChanged));
			// Called once right away, so a target already at full health gets the modifiers
			// without waiting for a health change.
			this.OnHealthChanged(destroyable);
		}
	}

	protected override void OnDeactivate()
	{
		if (this.m_applied)
		{
			this.m_applied = false;
			this.RevertEffects();
		}

		Destroyable destroyable = this.TargetController.GetComponent<Destroyable>();
		if (destroyable != null)
		{
			destroyable.OnHealthChanged = (Destroyable.HealthChangeDelegate)System.Delegate.Remove(destroyable.OnHealthChanged, new Destroyable.HealthChangeDelegate(this.OnHealthChanged));
		}
	}

	private void OnHealthChanged(Destroyable a_destroyable)
	{
		// The test is exact equality, so any value below the maximum counts as unhealthy.
		bool isHealthy = a_destroyable.CurrentHealth == a_destroyable.CurrentMaxHealth;
		if (isHealthy != this.m_applied)
		{
			this.m_applied = isHealthy;
			if (this.m_applied)
			{
				this.ApplyEffects();
			}
			else
			{
				this.RevertEffects();
			}
		}
	}
}
