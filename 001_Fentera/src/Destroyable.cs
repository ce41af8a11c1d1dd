using System;
using UnityEngine;

/// <summary>
/// Health of anything that can be damaged, healed, killed and reanimated in combat. Damage is
/// ignored while Invulnerable is above zero.
/// </summary>
public class Destroyable : MonoBehaviour
{
	#region Types

	public enum DamageType
	{
		Direct,
		Environment
	}

	public class Damage
	{
		public float Amount;
		public ICombatEffectContainer Container;
		public DamageType Type;
		public bool Critical;
		public bool Shielded;
	}

	public class Heal
	{
		public float Amount;
		public ICombatEffectContainer Container;
	}

	public delegate void DamageDelegate(Destroyable a_destroyable, Damage a_damage);
	public delegate void DamageEventDelegate(Destroyable a_destroyable, Damage a_damage, bool a_kill);
	public delegate void HealDelegate(Destroyable a_destroyable, Heal a_heal);
	public delegate void HealEventDelegate(Destroyable a_destroyable, Heal a_heal, bool a_modified);
	public delegate void DestroyDelegate(Destroyable a_destroyable, ICombatEffectContainer a_container);
	public delegate void ReanimateDelegate(Destroyable a_destroyable);
	public delegate void HealthChangeDelegate(Destroyable a_destroyable);
	public delegate void ModifyDamageDelegate(ref float a_damage);

	#endregion Types

	#region Static Variables

	/// <summary>
	/// Any destroyable is about to take damage; a_kill tells whether the damage kills it.
	/// </summary>
	public static DamageEventDelegate OnDestroyableDamaged;

	/// <summary>
	/// Any destroyable was healed; a_modified tells whether the heal was changed on the way.
	/// </summary>
	public static HealEventDelegate OnDestroyableHealed;

	#endregion

	#region Inspector Variables

	[SerializeField]
	private ModifiableFloat m_maxHealth = 10.0f;
	[SerializeField]
	private bool m_destroyOnDeath;
	[SerializeField]
	private float m_destroyDelay;

	#endregion

	#region Member Variables

	/// <summary>
	/// A counter: each source of invulnerability adds one and removes it again.
	/// </summary>
	[NonSerialized]
	public int Invulnerable;

	private float m_currentHealth = -1.0f;
	private bool m_isDead;
	private bool m_forceKilled;

	private DamageDelegate m_onDamageAttempted;
	private DamageDelegate m_onDamaged;
	private HealDelegate m_onHealed;
	private DestroyDelegate m_onDestroyed;
	private ReanimateDelegate m_onReanimated;
	private HealthChangeDelegate m_onHealthChanged;
	private HealthChangeDelegate m_onMaxHealthChanged;
	private ModifyDamageDelegate m_modifyDamage;

	#endregion

	#region Properties

	public ModifiableFloat MaxHealth
	{
		get { return m_maxHealth; }
		set
		{
			m_maxHealth = value;
			OnMaxHealthSet();
		}
	}

	public float CurrentMaxHealth
	{
		get { return m_maxHealth.Value; }
	}

	public float CurrentHealth
	{
		get
		{
			if (m_currentHealth < 0.0f)
			{
				m_currentHealth = CurrentMaxHealth;
			}
			return m_currentHealth;
		}
		set
		{
			m_currentHealth = Mathf.Clamp(value, 0.0f, CurrentMaxHealth);
			if (m_onHealthChanged != null)
			{
				m_onHealthChanged(this);
			}
		}
	}

	/// <summary>
	/// Current health as a part of the maximum; setting it sets the current health.
	/// </summary>
	public float HealthRatio
	{
		get
		{
			float max = CurrentMaxHealth;
			return max > 0.0f ? Mathf.Clamp01(CurrentHealth / max) : 0.0f;
		}
		set
		{
			CurrentHealth = CurrentMaxHealth * Mathf.Clamp01(value);
		}
	}

	public bool IsDead
	{
		get { return m_isDead; }
	}

	/// <summary>
	/// True only while the listeners of a forced kill are told about the damage.
	/// </summary>
	public bool ForceKilled
	{
		get { return m_forceKilled; }
	}

	public DamageDelegate OnDamageAttempted
	{
		get { return m_onDamageAttempted; }
		set { m_onDamageAttempted = value; }
	}

	public DamageDelegate OnDamaged
	{
		get { return m_onDamaged; }
		set { m_onDamaged = value; }
	}

	public HealDelegate OnHealed
	{
		get { return m_onHealed; }
		set { m_onHealed = value; }
	}

	public DestroyDelegate OnDestroyed
	{
		get { return m_onDestroyed; }
		set { m_onDestroyed = value; }
	}

	public ReanimateDelegate OnReanimated
	{
		get { return m_onReanimated; }
		set { m_onReanimated = value; }
	}

	public HealthChangeDelegate OnHealthChanged
	{
		get { return m_onHealthChanged; }
		set { m_onHealthChanged = value; }
	}

	public HealthChangeDelegate OnMaxHealthChanged
	{
		get { return m_onMaxHealthChanged; }
		set { m_onMaxHealthChanged = value; }
	}

	public ModifyDamageDelegate ModifyDamage
	{
		get { return m_modifyDamage; }
		set { m_modifyDamage = value; }
	}

	#endregion

	#region Public Functions

	/// <summary>
	/// Applies a_damage after the damage modifiers; returns the damage taken.
	/// </summary>
	public float ApplyDamage(Damage a_damage)
	{
		if (m_isDead)
		{
			return 0.0f;
		}

		if (m_onDamageAttempted != null)
		{
			m_onDamageAttempted(this, a_damage);
		}

		if (Invulnerable > 0)
		{
			return 0.0f;
		}

		float amount = a_damage.Amount;
		if (m_modifyDamage != null)
		{
			m_modifyDamage(ref amount);
		}
		a_damage.Amount = Mathf.Max(0.0f, amount);

		if (a_damage.Amount <= 0.0f)
		{
			return 0.0f;
		}

		bool kill = CurrentHealth <= a_damage.Amount;
		if (OnDestroyableDamaged != null)
		{
			OnDestroyableDamaged(this, a_damage, kill);
		}

		m_currentHealth = Mathf.Max(0.0f, CurrentHealth - a_damage.Amount);

		if (m_onDamaged != null)
		{
			m_onDamaged(this, a_damage);
		}
		if (m_onHealthChanged != null)
		{
			m_onHealthChanged(this);
		}

		if (m_currentHealth <= 0.0f)
		{
			Die(a_damage.Container);
		}

		return a_damage.Amount;
	}

	/// <summary>
	/// Kills regardless of invulnerability, e.g. the minions of a dying summoner.
	/// </summary>
	public void ForceKill(ICombatEffectContainer a_container)
	{
		if (m_isDead)
		{
			return;
		}

		Damage damage = new Damage() { Amount = CurrentHealth, Container = a_container, Type = DamageType.Direct };

		if (OnDestroyableDamaged != null)
		{
			OnDestroyableDamaged(this, damage, true);
		}

		m_currentHealth = 0.0f;

		m_forceKilled = true;
		try
		{
			if (m_onDamaged != null)
			{
				m_onDamaged(this, damage);
			}
		}
		finally
		{
			m_forceKilled = false;
		}

		if (m_onHealthChanged != null)
		{
			m_onHealthChanged(this);
		}

		Die(a_container);
	}

	/// <summary>
	/// Brings a dead destroyable back to life with a_healthRatio of its max health (at least one
	/// point).
	/// </summary>
	public void Reanimate(float a_healthRatio)
	{
		if (!m_isDead)
		{
			return;
		}

		m_isDead = false;
		float maxHealth = CurrentMaxHealth;
		m_currentHealth = Mathf.Clamp(maxHealth * Mathf.Clamp01(a_healthRatio), Mathf.Min(1.0f, maxHealth), maxHealth);

		if (m_onReanimated != null)
		{
			m_onReanimated(this);
		}
		if (m_onHealthChanged != null)
		{
			m_onHealthChanged(this);
		}
	}

	/// <summary>
	/// Follows the player's health stat while in combat.
	/// </summary>
	public void UpdateHealthFromPlayer(StatModification a_mod, float a_diff)
	{
		Player player = Player.Instance;
		float health = player != null ? player.Health.Get() : CurrentHealth + a_diff;
		if (!Mathf.Approximately(health, CurrentHealth))
		{
			CurrentHealth = health;
		}
	}

	#endregion

	#region Private Functions

	private void OnMaxHealthSet()
	{
		if (m_currentHealth > CurrentMaxHealth)
		{
			m_currentHealth = CurrentMaxHealth;
		}

		if (m_onMaxHealthChanged != null)
		{
			m_onMaxHealthChanged(this);
		}
	}

	private void Die(ICombatEffectContainer a_container)
	{
		m_isDead = true;

		if (m_onDestroyed != null)
		{
			m_onDestroyed(this, a_container);
		}

		if (m_destroyOnDeath)
		{
			UnityEngine.Object.Destroy(gameObject, m_destroyDelay);
		}
	}

	#endregion
}
