using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps what the whole fight shares: every targetable in it, the projectiles in flight and their
/// owners, shared timers, and the tuning of hit pauses, flurries, prones and weapon speeds.
/// </summary>
public class CombatManager : MonoBehaviour
{
	#region Types

	public delegate void TargetDelegate(Targetable a_target);

	[Serializable]
	public class HandednessWeaponProperties
	{
		public Handedness Handedness;
		public WeaponProperties Properties;
	}

	[Serializable]
	public class CreatureFlurryThreshold
	{
		public CreatureType CreatureType;
		public int Threshold;
	}

	#endregion Types

	#region Static Variables

	private static CombatManager m_instance;

	#endregion

	#region Inspector Variables

	[SerializeField]
	private int m_smallHitPause = 2;
	[SerializeField]
	private int m_largeHitPause = 6;

	/// <summary>
	/// Flurry hits that break a protection, unless its creature type has its own.
	/// </summary>
	[SerializeField]
	private int m_flurryThreshold = 5;
	[SerializeField]
	private CreatureFlurryThreshold[] m_flurryThresholds = new CreatureFlurryThreshold[0];

	/// <summary>
	/// Prone duration multipliers for the first, second, ... prone within the prone window.
	/// </summary>
	[SerializeField]
	private float[] m_proneModifiers = new float[] { 1.0f, 0.75f, 0.5f };
	[SerializeField]
	private float m_proneWindow = 10.0f;

	[SerializeField]
	private HandednessWeaponProperties[] m_weaponProperties = new HandednessWeaponProperties[0];
	[SerializeField]
	private WeaponProperties m_defaultWeaponProperties = new WeaponProperties() { WeaponSpeedRange = new Vector2(1.0f, 5.0f), AttackSpeedRange = new Vector2(0.8f, 1.2f) };

	#endregion

	#region Member Variables

	private List<Targetable> m_targets = new List<Targetable>();
	private List<CombatProxyProjectile> m_projectiles = new List<CombatProxyProjectile>();
	private List<ICombatProjectileOwner> m_projectileOwners = new List<ICombatProjectileOwner>();
	private Dictionary<string, float> m_timers = new Dictionary<string, float>();
	private List<float> m_proneTimes = new List<float>();

	private TargetDelegate m_onTargetAdded;

	#endregion

	#region Properties

	public static CombatManager Instance
	{
		get { return m_instance; }
	}

	/// <summary>
	/// Every targetable in the fight, whatever its team.
	/// </summary>
	public List<Targetable> Targets
	{
		get { return m_targets; }
	}

	/// <summary>
	/// The projectiles in flight; they add and remove themselves.
	/// </summary>
	public List<CombatProxyProjectile> Projectiles
	{
		get { return m_projectiles; }
	}

	/// <summary>
	/// Things that are about to fire projectiles; they add and remove themselves.
	/// </summary>
	public List<ICombatProjectileOwner> ProjectileOwners
	{
		get { return m_projectileOwners; }
	}

	public TargetDelegate OnTargetAdded
	{
		get { return m_onTargetAdded; }
		set { m_onTargetAdded = value; }
	}

	/// <summary>
	/// Frames the game pauses on an ordinary hit.
	/// </summary>
	public int SmallHitPause
	{
		get { return m_smallHitPause; }
	}

	/// <summary>
	/// Frames the game pauses on a killing hit.
	/// </summary>
	public int LargeHitPause
	{
		get { return m_largeHitPause; }
	}

	#endregion

	#region Unity Functions

	private void Awake()
	{
		m_instance = this;
	}

	private void OnDestroy()
	{
		if (m_instance == this)
		{
			m_instance = null;
		}
	}

	#endregion

	#region Public Functions

	public void AddTarget(Targetable a_target)
	{
		if (a_target == null || m_targets.Contains(a_target))
		{
			return;
		}

		m_targets.Add(a_target);

		if (m_onTargetAdded != null)
		{
			m_onTargetAdded(a_target);
		}
	}

	public void RemoveTarget(Targetable a_target)
	{
		m_targets.Remove(a_target);
	}

	/// <summary>
	/// Adds a timer that actions share (e.g. so that casters don't all cast at once); an existing
	/// timer keeps its time.
	/// </summary>
	public void AddTimer(string a_id, float a_time)
	{
		if (!m_timers.ContainsKey(a_id))
		{
			m_timers.Add(a_id, a_time);
		}
	}

	public void ResetTimer(string a_id)
	{
		m_timers[a_id] = Time.time;
	}

	public int GetFlurryThreshold(Controller a_controller)
	{
		if (a_controller != null)
		{
			CreatureType creatureType = a_controller.CreatureType;
			for (int i = 0; i < m_flurryThresholds.Length; ++i)
			{
				if (m_flurryThresholds[i].CreatureType == creatureType)
				{
					return m_flurryThresholds[i].Threshold;
				}
			}
		}
		return m_flurryThreshold;
	}

	/// <summary>
	/// Prones close after each other last shorter: returns the multiplier for a prone that started at
	/// a_proneTime.
	/// </summary>
	public float GetProneModifier(float a_proneTime)
	{
		m_proneTimes.RemoveAll(t => a_proneTime - t > m_proneWindow);

		int earlierProneCount = 0;
		for (int i = 0; i < m_proneTimes.Count; ++i)
		{
			if (m_proneTimes[i] < a_proneTime)
			{
				++earlierProneCount;
			}
		}

		if (!m_proneTimes.Contains(a_proneTime))
		{
			m_proneTimes.Add(a_proneTime);
		}

		if (m_proneModifiers == null || m_proneModifiers.Length == 0)
		{
			return 1.0f;
		}
		return m_proneModifiers[Mathf.Min(earlierProneCount, m_proneModifiers.Length - 1)];
	}

	public WeaponProperties GetWeaponProperties(Handedness a_handedness)
	{
		for (int i = 0; i < m_weaponProperties.Length; ++i)
		{
			if (m_weaponProperties[i].Handedness == a_handedness)
			{
				return m_weaponProperties[i].Properties;
			}
		}
		return m_defaultWeaponProperties;
	}

	#endregion
}
