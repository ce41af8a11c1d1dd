using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The behaviour side of a combatant: owns the model, the effect sets, the disabled states
/// (stunned, prone, snared, frozen), the combat stats, the buffs and the hit notifications.
/// </summary>
public class Controller : MonoBehaviour, IModelOwner
{
	#region Types

	public delegate void SimpleDelegate(Controller a_controller);
	public delegate void HitDelegate(Hit a_hit);
	public delegate void DisableDelegate(ICombatEffectContainer a_container, Controller a_controller);
	public delegate void KeyEventDelegate();
	public delegate void ModifyDamageDelegate(ICombatEffectContainer a_container, Targetable a_target, ref float a_damage, Destroyable.DamageType a_damageType, bool a_blocked);
	public delegate void ModifyProtectionDamageDelegate(ICombatEffectContainer a_container, Targetable a_target, ref float a_amount);
	public delegate bool WillHitsBreakArmorDelegate(List<Hit> a_hits);

	/// <summary>
	/// Limits which prone finishers may be chosen against this controller.
	/// </summary>
	[Serializable]
	public class ProneFinisherData
	{
		public bool useOverrideFaction;
		public CreatureType overrideFaction;
		public bool limitVariants;
	}

	#endregion Types

	#region Inspector Variables

	[SerializeField]
	private Model m_modelPrefab;
	[SerializeField]
	private EffectSet m_baseEffectSet;

	#endregion

	#region Member Variables

	public ModifiableFloat AttackDamage = 1.0f;
	public ModifiableFloat AttackSpeed = 1.0f;
	public ModifiableFloat BlockedDamageMultiplier = 0.0f;
	public ModifiableFloat CooldownMultiplier = 1.0f;

	/// <summary>
	/// Counters: while above zero the controller blocks whatever it does, or takes no hits.
	/// </summary>
	[NonSerialized]
	public int ForceBlock;
	[NonSerialized]
	public int IgnoreHits;

	[NonSerialized]
	public Disabled? Stunned;
	[NonSerialized]
	public Disabled? Prone;
	[NonSerialized]
	public Disabled? Snared;
	[NonSerialized]
	public Disabled? Frozen;

	private bool m_blocking;
	private Model m_model;
	private bool m_modelInitialised;
	private EffectSet m_overrideBaseEffectSet;
	private Targetable m_targetable;

	private List<IArmored> m_armor = new List<IArmored>();
	private List<EffectSet> m_overrideEffectSets = new List<EffectSet>();
	private List<CombatBuff> m_buffs = new List<CombatBuff>();
	private List<Indicator> m_indicators = new List<Indicator>();

	private Dictionary<string, int> m_keyCounts = new Dictionary<string, int>();
	private Dictionary<string, KeyEventDelegate> m_keyEvents = new Dictionary<string, KeyEventDelegate>();
	private Dictionary<string, float> m_tagTimes = new Dictionary<string, float>();

	private Hit m_lastHitBy;
	private float m_lastHitByTime = float.MinValue;

	private HitDelegate m_onHit;
	private HitDelegate m_onHitBy;
	private DisableDelegate m_onSnareAttempt;
	private ModifyDamageDelegate m_modifyDamageIn;
	private ModifyProtectionDamageDelegate m_modifyProtectionDamageIn;
	private ModifyProtectionDamageDelegate m_modifyProtectionDamageOut;
	private WillHitsBreakArmorDelegate m_willHitsBreakArmor;

	#endregion

	#region Properties

	/// <summary>
	/// What the controller is; NONE unless a subclass says.
	/// </summary>
	public virtual CreatureType CreatureType
	{
		get { return CreatureType.NONE; }
	}

	/// <summary>
	/// The model under this controller (created by InitModel when the prefab has none).
	/// </summary>
	public Model Model
	{
		get
		{
			if (m_model == null)
			{
				m_model = GetComponentInChildren<Model>();
			}
			return m_model;
		}
	}

	public bool Blocking
	{
		get { return m_blocking || ForceBlock > 0; }
		set { m_blocking = value; }
	}

	/// <summary>
	/// The model that InitModel creates for this controller.
	/// </summary>
	public Model ModelPrefab
	{
		get { return m_modelPrefab; }
		set { m_modelPrefab = value; }
	}

	/// <summary>
	/// Replaces the effect set of the prefab, e.g. by the one of the hero's gender.
	/// </summary>
	public EffectSet OverrideBaseEffectSet
	{
		get { return m_overrideBaseEffectSet; }
		set { m_overrideBaseEffectSet = value; }
	}

	/// <summary>
	/// The latest override (armour and the like) wins over the base effect set.
	/// </summary>
	public EffectSet EffectSet
	{
		get
		{
			if (m_overrideEffectSets.Count > 0)
			{
				return m_overrideEffectSets[m_overrideEffectSets.Count - 1];
			}
			return m_overrideBaseEffectSet != null ? m_overrideBaseEffectSet : m_baseEffectSet;
		}
	}

	public AnimatorProxy Animator
	{
		get
		{
			Model model = Model;
			return model != null ? model.AnimatorProxy : null;
		}
	}

	public Targetable Targetable
	{
		get
		{
			if (ReferenceEquals(m_targetable, null))
			{
				m_targetable = GetComponent<Targetable>();
			}
			return m_targetable;
		}
	}

	public List<IArmored> Armor
	{
		get { return m_armor; }
	}

	public Hit LastHitBy
	{
		get { return m_lastHitBy; }
	}

	public float LastHitByTime
	{
		get { return m_lastHitByTime; }
	}

	public HitDelegate OnHit
	{
		get { return m_onHit; }
		set { m_onHit = value; }
	}

	public HitDelegate OnHitBy
	{
		get { return m_onHitBy; }
		set { m_onHitBy = value; }
	}

	public DisableDelegate OnSnareAttempt
	{
		get { return m_onSnareAttempt; }
		set { m_onSnareAttempt = value; }
	}

	public ModifyDamageDelegate ModifyDamageIn
	{
		get { return m_modifyDamageIn; }
		set { m_modifyDamageIn = value; }
	}

	public ModifyProtectionDamageDelegate ModifyProtectionDamageIn
	{
		get { return m_modifyProtectionDamageIn; }
		set { m_modifyProtectionDamageIn = value; }
	}

	public ModifyProtectionDamageDelegate ModifyProtectionDamageOut
	{
		get { return m_modifyProtectionDamageOut; }
		set { m_modifyProtectionDamageOut = value; }
	}

	public WillHitsBreakArmorDelegate WillHitsBreakArmor
	{
		get { return m_willHitsBreakArmor; }
		set { m_willHitsBreakArmor = value; }
	}

	#endregion

	#region Unity Functions

	protected virtual void Awake()
	{
		if (m_baseEffectSet != null)
		{
			m_baseEffectSet.Init();
		}
		if (m_overrideBaseEffectSet != null)
		{
			m_overrideBaseEffectSet.Init();
		}
	}

	protected virtual void Start()
	{
		if (!m_modelInitialised)
		{
			InitModel();
		}
	}

	protected virtual void Update()
	{
		float time = Time.time;
		Stunned = UpdateDisabled(Stunned, time);
		Prone = UpdateDisabled(Prone, time);
		Snared = UpdateDisabled(Snared, time);
		Frozen = UpdateDisabled(Frozen, time);

		// Buffs may remove themselves while updating, so walk a copy
		if (m_buffs.Count > 0)
		{
			CombatBuff[] buffs = m_buffs.ToArray();
			for (int i = 0; i < buffs.Length; ++i)
			{
				buffs[i].Update();
			}
			m_buffs.RemoveAll(b => !b.IsActive);
		}
	}

	protected virtual void OnDestroy()
	{
		for (int i = 0; i < m_buffs.Count; ++i)
		{
			m_buffs[i].Deactivate();
		}
		m_buffs.Clear();

		for (int i = 0; i < m_indicators.Count; ++i)
		{
			if (m_indicators[i] != null)
			{
				ObjectUtils.Destroy(m_indicators[i].gameObject);
			}
		}
		m_indicators.Clear();
	}

	#endregion

	#region Public Functions

	/// <summary>
	/// Creates the model from ModelPrefab under this controller (an existing child model is kept).
	/// </summary>
	public virtual void InitModel()
	{
		if (m_model == null)
		{
			m_model = GetComponentInChildren<Model>();
		}

		if (m_model == null && m_modelPrefab != null)
		{
			m_model = Model.Create(m_modelPrefab, transform, this);
		}
		else if (m_model != null)
		{
			m_model.Init(this);
		}

		m_modelInitialised = true;
	}

	/// <summary>
	/// Describes the attacks of a_combatSource; controllers without sources have none.
	/// </summary>
	public virtual CombatSourceInfo GetCombatSourceInfo(CombatSource a_combatSource)
	{
		return null;
	}

	/// <summary>
	/// Damage of this controller's attacks before the target's defences.
	/// </summary>
	public virtual float CalculateAttackDamage()
	{
		return AttackDamage.Value;
	}

	public virtual float CalculateAttackSpeed()
	{
		return AttackSpeed.Value;
	}

	/// <summary>
	/// Damage that gets through this controller's defences.
	/// </summary>
	public virtual float ApplyDefences(float a_damage)
	{
		return a_damage;
	}

	/// <summary>
	/// This controller landed a hit on something.
	/// </summary>
	public virtual void Hit(Hit a_hit)
	{
		if (m_onHit != null)
		{
			m_onHit(a_hit);
		}
	}

	/// <summary>
	/// This controller was hit from a_direction.
	/// </summary>
	public virtual void HitBy(Hit a_hit, Vector3 a_direction)
	{
		m_lastHitBy = a_hit;
		m_lastHitByTime = Time.time;

		if (m_onHitBy != null)
		{
			m_onHitBy(a_hit);
		}
	}

	public void SetOverrideEffectSet(EffectSet a_effectSet)
	{
		if (a_effectSet != null)
		{
			m_overrideEffectSets.Add(a_effectSet);
		}
	}

	public void ClearOverrideEffectSet()
	{
		if (m_overrideEffectSets.Count > 0)
		{
			m_overrideEffectSets.RemoveAt(m_overrideEffectSets.Count - 1);
		}
	}

	public bool IsStunned(float a_margin = 0f)
	{
		return IsDisabled(Stunned, a_margin);
	}

	public bool IsProne(float a_margin = 0f)
	{
		return IsDisabled(Prone, a_margin);
	}

	public bool IsSnared(float a_margin = 0f)
	{
		return IsDisabled(Snared, a_margin);
	}

	public bool IsFrozen(float a_margin = 0f)
	{
		return IsDisabled(Frozen, a_margin);
	}

	public void AddIndicator(Indicator a_indicatorPrefab)
	{
		if (a_indicatorPrefab == null)
		{
			return;
		}

		Model model = Model;
		Transform parent = model != null ? model.FindAttachNode("indicator") : null;
		Indicator indicator = ObjectUtils.Instantiate(a_indicatorPrefab, parent != null ? parent : transform, false);
		m_indicators.Add(indicator);
	}

	public void SetIndicatorsVisible(bool a_visible)
	{
		for (int i = 0; i < m_indicators.Count; ++i)
		{
			if (m_indicators[i] != null)
			{
				m_indicators[i].Visible = a_visible;
			}
		}
	}

	/// <summary>
	/// Moves the controller at once, playing a_effect (if any) where it leaves.
	/// </summary>
	public void Teleport(string a_effect, Vector3 a_position, Quaternion a_rotation)
	{
		EffectSet effectSet = EffectSet;
		Model model = Model;
		if (!string.IsNullOrEmpty(a_effect) && effectSet != null && model != null)
		{
			effectSet.Trigger(a_effect, model);
		}

		transform.position = a_position;
		transform.rotation = a_rotation;

		UnityEngine.AI.NavMeshAgent agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
		if (agent != null)
		{
			agent.SetDestination(a_position);
		}
	}

	#endregion

	#region Buffs

	public void AddBuff(CombatBuff a_buff)
	{
		m_buffs.Add(a_buff);
		a_buff.Activate();
	}

	public void RemoveBuff(CombatBuff a_buff)
	{
		if (m_buffs.Remove(a_buff))
		{
			a_buff.Deactivate();
		}
	}

	public int GetBuffCount(CombatEffectBuff a_effect)
	{
		int count = 0;
		for (int i = 0; i < m_buffs.Count; ++i)
		{
			CombatBuff buff = m_buffs[i];
			if (buff.IsActive && buff.Effect == a_effect)
			{
				++count;
			}
		}
		return count;
	}

	#endregion

	#region Keys, Events and Tags

	/// <summary>
	/// Combat events name a tag (time of the last post) and a key (listeners).
	/// </summary>
	public void PostCombatEvent(ICombatEffectContainer a_source, string a_event)
	{
		if (string.IsNullOrEmpty(a_event))
		{
			return;
		}

		m_tagTimes[a_event] = Time.time;
		TriggerKeyEvent(a_event);
	}

	public float? GetTagTime(string a_tag)
	{
		float time;
		if (!string.IsNullOrEmpty(a_tag) && m_tagTimes.TryGetValue(a_tag, out time))
		{
			return time;
		}
		return null;
	}

	public int GetKeyCount(string a_key)
	{
		int count;
		if (!string.IsNullOrEmpty(a_key) && m_keyCounts.TryGetValue(a_key, out count))
		{
			return count;
		}
		return 0;
	}

	/// <summary>
	/// Adds a_amount (which may be negative) to the count of a_key; a count never drops below zero.
	/// </summary>
	public void AddKeyCount(string a_key, int a_amount)
	{
		if (string.IsNullOrEmpty(a_key))
		{
			return;
		}

		int count = Mathf.Max(0, GetKeyCount(a_key) + a_amount);
		if (count > 0)
		{
			m_keyCounts[a_key] = count;
		}
		else
		{
			m_keyCounts.Remove(a_key);
		}
	}

	public void AddKeyEvent(string a_key, KeyEventDelegate a_callback)
	{
		KeyEventDelegate callbacks;
		m_keyEvents.TryGetValue(a_key, out callbacks);
		m_keyEvents[a_key] = callbacks + a_callback;
	}

	public void RemoveKeyEvent(string a_key, KeyEventDelegate a_callback)
	{
		KeyEventDelegate callbacks;
		if (m_keyEvents.TryGetValue(a_key, out callbacks))
		{
			callbacks -= a_callback;
			if (callbacks == null)
			{
				m_keyEvents.Remove(a_key);
			}
			else
			{
				m_keyEvents[a_key] = callbacks;
			}
		}
	}

	public void TriggerKeyEvent(string a_key)
	{
		KeyEventDelegate callbacks;
		if (m_keyEvents.TryGetValue(a_key, out callbacks) && callbacks != null)
		{
			callbacks();
		}
	}

	#endregion

	#region Private Functions

	private static bool IsDisabled(Disabled? a_disabled, float a_margin)
	{
		if (a_disabled == null)
		{
			return false;
		}

		Disabled disabled = a_disabled.Value;
		return disabled.Locked || Time.time + a_margin < disabled.Time + disabled.Duration;
	}

	private static Disabled? UpdateDisabled(Disabled? a_disabled, float a_time)
	{
		if (a_disabled != null)
		{
			Disabled disabled = a_disabled.Value;
			if (!disabled.Locked && a_time >= disabled.Time + disabled.Duration)
			{
				return null;
			}
		}
		return a_disabled;
	}

	#endregion
}
