using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The player's combat set for one handedness: the attack tiers the chain of attacks moves
/// through, the special attacks (long, stun, flurry, prone finishers), reflect and defend, the
/// combo counter and the events the stats and objectives listen to.
/// </summary>
public class PlayerCombat : MonoBehaviour
{
	#region Types

	public delegate void AttackDelegate(PlayerCombatAttack a_attack, Targetable a_target);
	public delegate void CounterDelegate(PlayerCombatCounter a_counter);
	public delegate void ReflectDelegate(PlayerCombatReflect a_reflect);
	public delegate void ProneDelegate(PlayerCombatProne a_prone);

	#endregion Types

	#region Inspector Variables

	[SerializeField] private PlayerCombatTier[] m_tiers = new PlayerCombatTier[0];
	[SerializeField] private PlayerCombatAttack m_longAttack;
	[SerializeField] private PlayerCombatAttack m_stunAttack;
	[SerializeField] private PlayerCombatAttack m_stunAttackAlt;
	[SerializeField] private PlayerCombatFlurry m_flurry;
	[SerializeField] private PlayerCombatProne m_prone;

	[SerializeField] private TemporaryCameraTarget m_temporaryCameraTargetPrefab;
	[SerializeField] private PlayerCombatThrowHelper m_throwHelperPrefab;
	[SerializeField] private string m_weaponChargedTrailStart = "trail_charged_start";

	/// <summary>
	/// Seconds without an attack after which the chain starts again from the first tier.
	/// </summary>
	[SerializeField] private float m_attackChainTimeout = 1.0f;
	/// <summary>
	/// Seconds without a counted hit after which the combo counter drops to zero.
	/// </summary>
	[SerializeField] private float m_comboTimeout = 3.0f;

	#endregion

	#region Member Variables

	/// <summary>
	/// Sources that let the player reflect projectiles (a counter).
	/// </summary>
	[System.NonSerialized]
	public int Reflect;
	/// <summary>
	/// Sources that let the player defend against projectiles (a counter).
	/// </summary>
	[System.NonSerialized]
	public int Defend;
	/// <summary>
	/// The tier at the start of the last attack, kept for bug reports.
	/// </summary>
	[System.NonSerialized]
	public int DebugTier;

	private int m_tierIndex;
	private int m_tierHits;
	private PlayerCombatAttack m_lastAttack;
	private float m_lastAttackTime = float.MinValue;

	private int m_comboCounter;
	private float m_lastComboTime;

	private AttackDelegate m_onRiposteUsedEvent;
	private AttackDelegate m_onBlockBashEvent;
	private CounterDelegate m_onCounterUsedEvent;
	private ReflectDelegate m_onReflectUsedEvent;
	private ProneDelegate m_onProneUsedEvent;

	#endregion

	#region Properties

	public int CurrentTier
	{
		get { return m_tiers.Length > 0 ? Mathf.Clamp(m_tierIndex, 0, m_tiers.Length - 1) : 0; }
	}

	public PlayerCombatAttack StunAttack { get { return m_stunAttack; } }
	public PlayerCombatAttack StunAttackAlt { get { return m_stunAttackAlt; } }
	public PlayerCombatFlurry Flurry { get { return m_flurry; } }
	public PlayerCombatProne Prone { get { return m_prone; } }
	public TemporaryCameraTarget TemporaryCameraTargetPrefab { get { return m_temporaryCameraTargetPrefab; } }
	public PlayerCombatThrowHelper ThrowHelperPrefab { get { return m_throwHelperPrefab; } }
	public string WeaponChargedTrailStart { get { return m_weaponChargedTrailStart; } }

	/// <summary>
	/// Hits landed in a row without being hit.
	/// </summary>
	public int ComboCounter
	{
		get { return m_comboCounter; }
		set
		{
			m_comboCounter = Mathf.Max(0, value);
			m_lastComboTime = Time.time;
		}
	}

	public AttackDelegate OnRiposteUsedEvent
	{
		get { return m_onRiposteUsedEvent; }
		set { m_onRiposteUsedEvent = value; }
	}

	public AttackDelegate OnBlockBashEvent
	{
		get { return m_onBlockBashEvent; }
		set { m_onBlockBashEvent = value; }
	}

	public CounterDelegate OnCounterUsedEvent
	{
		get { return m_onCounterUsedEvent; }
		set { m_onCounterUsedEvent = value; }
	}

	public ReflectDelegate OnReflectUsedEvent
	{
		get { return m_onReflectUsedEvent; }
		set { m_onReflectUsedEvent = value; }
	}

	public ProneDelegate OnProneUsedEvent
	{
		get { return m_onProneUsedEvent; }
		set { m_onProneUsedEvent = value; }
	}

	#endregion

	#region Static Functions

	public static PlayerCombat Create(PlayerCombat a_prefab, Transform a_parent)
	{
		return ObjectUtils.Instantiate(a_prefab, a_parent, false);
	}

	#endregion

	#region Unity Functions

	private void Awake()
	{
		if (m_tiers == null || m_tiers.Length == 0)
		{
			m_tiers = GetComponentsInChildren<PlayerCombatTier>(true);
		}
		if (m_flurry == null)
		{
			m_flurry = GetComponentInChildren<PlayerCombatFlurry>(true);
		}
		if (m_prone == null)
		{
			m_prone = GetComponentInChildren<PlayerCombatProne>(true);
		}
	}

	private void Update()
	{
		if (m_comboCounter > 0 && Time.time - m_lastComboTime > m_comboTimeout)
		{
			m_comboCounter = 0;
		}
	}

	#endregion

	#region Public Functions

	/// <summary>
	/// The next attack of the chain: taken from the current tier, moving on to the next tier after
	/// the tier's hit count.
	/// </summary>
	public PlayerCombatAttack GetNextAttack()
	{
		if (m_lastAttack != null && Time.time - m_lastAttackTime > m_attackChainTimeout)
		{
			ResetAttack();
		}

		PlayerCombatTier tier = m_tiers.Length > 0 ? m_tiers[CurrentTier] : null;
		if (tier == null)
		{
			return m_longAttack;
		}

		PlayerCombatAttack attack = tier.GetNextAttack(m_lastAttack);
		if (attack == null && m_lastAttack != null)
		{
			// Nothing follows the last attack here; start the tier afresh
			attack = tier.GetNextAttack(null);
		}

		++m_tierHits;
		if (m_tierHits >= Mathf.Max(1, tier.HitCount))
		{
			m_tierHits = 0;
			m_tierIndex = (m_tierIndex + 1) % m_tiers.Length;
		}

		m_lastAttack = attack;
		m_lastAttackTime = Time.time;
		return attack;
	}

	/// <summary>
	/// The attack used when nothing is within reach of the chain's attack.
	/// </summary>
	public PlayerCombatAttack GetLongAttack()
	{
		return m_longAttack;
	}

	/// <summary>
	/// Forgets the last attack, so the next one doesn't have to follow it.
	/// </summary>
	public void ResetLastAttack()
	{
		m_lastAttack = null;
	}

	/// <summary>
	/// Starts the chain again from the first tier; optionally drops the combo and forgets when each
	/// attack was last used.
	/// </summary>
	public void ResetAttack(bool a_resetCombo = false, bool a_resetAttackTimes = false)
	{
		m_tierIndex = 0;
		m_tierHits = 0;
		m_lastAttack = null;
		m_lastAttackTime = float.MinValue;

		if (a_resetCombo)
		{
			m_comboCounter = 0;
		}

		if (a_resetAttackTimes)
		{
			PlayerCombatAttack[] attacks = GetComponentsInChildren<PlayerCombatAttack>(true);
			for (int i = 0; i < attacks.Length; ++i)
			{
				attacks[i].ResetLastTime();
			}
		}
	}

	public void OnRiposteUsed(PlayerCombatAttack a_attack, Targetable a_target)
	{
		if (m_onRiposteUsedEvent != null)
		{
			m_onRiposteUsedEvent(a_attack, a_target);
		}
	}

	public void OnBlockBash(PlayerCombatAttack a_attack, Targetable a_target)
	{
		if (m_onBlockBashEvent != null)
		{
			m_onBlockBashEvent(a_attack, a_target);
		}
	}

	public void OnCounterUsed(PlayerCombatCounter a_counter)
	{
		if (m_onCounterUsedEvent != null)
		{
			m_onCounterUsedEvent(a_counter);
		}
	}

	public void OnReflectUsed(PlayerCombatReflect a_reflect)
	{
		if (m_onReflectUsedEvent != null)
		{
			m_onReflectUsedEvent(a_reflect);
		}
	}

	public void OnProneUsed(PlayerCombatProne a_prone)
	{
		if (m_onProneUsedEvent != null)
		{
			m_onProneUsedEvent(a_prone);
		}
	}

	#endregion
}
