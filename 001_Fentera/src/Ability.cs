using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The special move of a weapon or an artifact. It charges up with the owner's attacks, can have a
/// limited number of charges and cools down after each use; the action that uses it drives Begin,
/// Hit and Complete.
/// </summary>
public class Ability : MonoBehaviour, ICombatEffectContainer
{
	#region Types

	public delegate void AbilityDelegate(Ability a_ability);

	#endregion Types

	#region Inspector Variables

	[SerializeField]
	private string m_animation;
	[SerializeField]
	private string m_primaryAnimation;
	[SerializeField]
	private string m_outAnimation;
	[SerializeField]
	private string m_chargeStart = "ability_charge_start";
	[SerializeField]
	private string m_chargeStop = "ability_charge_stop";
	[SerializeField]
	private string m_hitEffect;
	[SerializeField]
	private string[] m_animationEvents = new string[0];

	[SerializeField]
	private float m_cooldown;
	[SerializeField]
	private int m_attacksToCharge;
	[SerializeField]
	private int m_charges = -1;

	[SerializeField]
	private Transform m_effects;
	[SerializeField]
	private EffectSet m_effectSet;
	[SerializeField]
	private CombatSource m_combatSource = CombatSource.Primary;
	[SerializeField]
	private CombatCategory m_category = CombatCategory.Ability;
	[SerializeField]
	private CombatStage m_stage = CombatStage.Start;
	[SerializeField]
	private bool m_isBlockable;
	[SerializeField]
	private bool m_isInterceptable;
	[SerializeField]
	private bool m_ignoreBlock = true;

	#endregion

	#region Member Variables

	private Controller m_controller;
	private CombatEffect[] m_cachedCombatEffects;

	private float m_cooldownTime;
	private float m_cooldownStart = float.MinValue;

	private int m_used;
	private int m_currentAttackCounter;
	private int m_lastAttackCounterUse;
	private int m_lastComboHintCounter;

	private AbilityDelegate m_onBegin;
	private AbilityDelegate m_onComplete;
	private AbilityDelegate m_onFail;

	#endregion

	#region Properties

	public string Animation { get { return m_animation; } }
	public string PrimaryAnimation { get { return m_primaryAnimation; } }
	public string OutAnimation { get { return m_outAnimation; } }

	/// <summary>
	/// Effect events played while the ability charges.
	/// </summary>
	public string ChargeStart { get { return m_chargeStart; } }
	public string ChargeStop { get { return m_chargeStop; } }

	public AbilityDelegate OnBegin
	{
		get { return m_onBegin; }
		set { m_onBegin = value; }
	}

	public AbilityDelegate OnComplete
	{
		get { return m_onComplete; }
		set { m_onComplete = value; }
	}

	public AbilityDelegate OnFail
	{
		get { return m_onFail; }
		set { m_onFail = value; }
	}

	/// <summary>
	/// Length of the current cooldown; setting it starts a cooldown of that length now.
	/// </summary>
	public float CooldownTime
	{
		get { return m_cooldownTime; }
		set
		{
			m_cooldownTime = value;
			m_cooldownStart = Time.time;
		}
	}

	public bool IsCoolingDown
	{
		get { return m_cooldownTime > 0.0f && Time.time < m_cooldownStart + m_cooldownTime; }
	}

	/// <summary>
	/// Part of the cooldown still to run: 1 just after use, 0 when ready.
	/// </summary>
	public float CooldownPercent
	{
		get
		{
			if (!IsCoolingDown)
			{
				return 0.0f;
			}
			return Mathf.Clamp01(1.0f - (Time.time - m_cooldownStart) / m_cooldownTime);
		}
	}

	/// <summary>
	/// Attacks the owner has landed so far.
	/// </summary>
	public int CurrentAttackCounter { get { return m_currentAttackCounter; } }

	/// <summary>
	/// The attack count when the ability was last used.
	/// </summary>
	public int LastAttackCounterUse { get { return m_lastAttackCounterUse; } }

	/// <summary>
	/// The attack count at which the ability is charged again.
	/// </summary>
	public int NextAttackCounterTarget { get { return m_lastAttackCounterUse + m_attacksToCharge; } }

	public int Used { get { return m_used; } }

	/// <summary>
	/// Charged by enough attacks since the last use.
	/// </summary>
	public bool CanAfford
	{
		get { return m_currentAttackCounter >= NextAttackCounterTarget; }
	}

	public bool AreChargesRemaining
	{
		get { return m_charges < 0 || m_used < m_charges; }
	}

	public bool CanUse
	{
		get { return CanAfford && AreChargesRemaining && !IsCoolingDown; }
	}

	#endregion

	#region ICombatEffectContainer

	public Targetable Source
	{
		get { return m_controller != null ? m_controller.Targetable : GetComponentInParent<Targetable>(); }
	}

	public Model Model
	{
		get { return m_controller != null ? m_controller.Model : ModelUtils.GetModel(this); }
	}

	public EffectSet EffectSet
	{
		get { return m_effectSet != null ? m_effectSet : (m_controller != null ? m_controller.EffectSet : null); }
	}

	public CombatEffect[] CombatEffects
	{
		get
		{
			if (m_cachedCombatEffects == null)
			{
				m_cachedCombatEffects = ObjectUtils.GetChildren<CombatEffect>(m_effects != null ? m_effects : transform).ToArray();
			}
			return m_cachedCombatEffects;
		}
	}

	public CombatSourceInfo CombatSourceInfo
	{
		get { return CombatUtils.GetCombatSourceInfo(Source, m_combatSource); }
	}

	public CombatCategory Category { get { return m_category; } }
	public CombatStage Stage { get { return m_stage; } }
	public bool IsBlockable { get { return m_isBlockable; } }
	public bool IsInterceptable { get { return m_isInterceptable; } }
	public bool IgnoreBlock { get { return m_ignoreBlock; } }

	#endregion

	#region Unity Functions

	protected virtual void Start()
	{
		m_controller = GetComponentInParent<Controller>();
		if (m_controller != null)
		{
			m_controller.OnHit += OnOwnerHit;
		}
	}

	protected virtual void OnDestroy()
	{
		if (m_controller != null)
		{
			m_controller.OnHit -= OnOwnerHit;
		}
	}

	#endregion

	#region Public Functions

	public virtual void Begin(Targetable a_target)
	{
		if (!AreChargesRemaining)
		{
			if (m_onFail != null)
			{
				m_onFail(this);
			}
			return;
		}

		++m_used;
		m_lastAttackCounterUse = m_currentAttackCounter;
		if (m_cooldown > 0.0f)
		{
			CooldownTime = m_cooldown;
		}

		if (m_onBegin != null)
		{
			m_onBegin(this);
		}

		PlayerController playerController = m_controller as PlayerController;
		if (playerController != null && playerController.OnAbilityUse != null)
		{
			playerController.OnAbilityUse(this, a_target);
		}
	}

	public virtual void Hit(Targetable a_target)
	{
		EffectSet effectSet = EffectSet;
		Model model = Model;
		if (!string.IsNullOrEmpty(m_hitEffect) && effectSet != null && model != null)
		{
			effectSet.Trigger(m_hitEffect, model);
		}
	}

	public virtual void Complete(Targetable a_target)
	{
		if (m_onComplete != null)
		{
			m_onComplete(this);
		}
	}

	/// <summary>
	/// Lets through the animation events meant for this ability (all when none are listed).
	/// </summary>
	public bool CheckAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
	{
		if (m_animationEvents == null || m_animationEvents.Length == 0)
		{
			return true;
		}
		return m_animationEvents.Contains(a_animationEvent.stringParameter);
	}

	/// <summary>
	/// True once every a_attacks attacks while the ability can be used, to remind the player of it.
	/// </summary>
	public bool CheckComboHint(int a_attacks)
	{
		if (!CanUse)
		{
			m_lastComboHintCounter = m_currentAttackCounter;
			return false;
		}

		if (m_currentAttackCounter - m_lastComboHintCounter >= a_attacks)
		{
			m_lastComboHintCounter = m_currentAttackCounter;
			return true;
		}
		return false;
	}

	#endregion

	#region Private Functions

	private void OnOwnerHit(Hit a_hit)
	{
		// Hits of the ability itself don't charge it
		if (a_hit.Effect != null && ReferenceEquals(CombatUtils.GetTopContainer(a_hit.Effect.Container), this))
		{
			return;
		}

		if (!a_hit.Blocked)
		{
			++m_currentAttackCounter;
		}
	}

	#endregion
}
