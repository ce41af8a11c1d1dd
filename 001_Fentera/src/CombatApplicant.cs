/*
 * A base component that applies its child CombatEffects to a chosen target and can later revert
 * them for that same target. GetTarget picks the target from the serialized entity setting. Apply
 * uses the origin nearest the one given and records the returned effect mask per target, and
 * Revert looks up that record and passes the mask back. Subclasses decide when Apply and Revert
 * run, and proxy engagement calls are passed on to Owner.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A MonoBehaviour class main interface to applying a CombatEffect on to a target.
/// </summary>
public abstract class CombatApplicant : MonoBehaviour, ICombatProxyObserver, ICombatEffectContainer
{
	public enum Entity
	{
		Source,
		Player,
		Target
	}

	public MonoBehaviour Owner { get; set; }

	public class ApplicantTarget
	{
		public Targetable Target;
		public int EffectMask;
	}

	[SerializeField]
	private Transform[] m_origins;

	[SerializeField]
	private Transform m_effects;

	[SerializeField]
	private EffectSet m_effectSet;

	[SerializeField]
	private Entity m_entity;

	[SerializeField]
	private CombatSourceInfo m_combatSourceInfo;

	[SerializeField]
	private CombatCategory m_category;

	[SerializeField]
	private CombatStage m_stage;

	[SerializeField]
	private bool m_isBlockable;

	[SerializeField]
	private bool m_isInterceptable;

	[SerializeField]
	private bool m_ignoreBlock;

	private int m_effectMask;
	List<ApplicantTarget> m_targets = new List<ApplicantTarget>();

	CombatEffect[] m_cachedCombatEffects;

	protected virtual void Start()
	{
		if (m_effectSet != null)
		{
			m_effectSet.Init();
		}
	}

	/// <summary>
	/// Gets the specific type of target.
	/// </summary>
	public CombatTarget GetTarget(Targetable a_target = null)
	{
		// Source and Player ignore a_target; Target passes it through as it is, so a null argument
		// is passed on.
		switch (m_entity)
		{
			case Entity.Source:
				return new CombatTarget(Source);

			case Entity.Player:
				return new CombatTarget(PlayerController.Instance.GetComponent<Targetable>());

			case Entity.Target:
				return new CombatTarget(a_target);

			default:
				throw new System.NotSupportedException();
		}
	}

	/// <summary>
	/// Applies the CombatEffect on to the target.
	/// </summary>
	protected void Apply(CombatTarget a_target, Transform a_origin)
	{
		// Picks the m_origins entry closest to a_origin, and keeps a_origin itself when the array
		// is empty. Example: origins at x=0 and x=5, with a_origin at x=4, give distances 4 and 1,
		// so the x=5 origin is used.
		Transform nearestOrigin = a_origin;
		float nearestDist = float.MaxValue;
		foreach (Transform origin in m_origins)
		{
			float dist = Vector3.Distance(origin.position, a_origin.position);
			if (dist < nearestDist)
			{
				nearestOrigin = origin;
				nearestDist = dist;
			}
		}

		m_effectMask = CombatEffect.Apply(this, a_target, nearestOrigin);
		// Each call adds a record, so applying twice to one target leaves two records, and each
		// needs its own Revert.
		m_targets.Add(new ApplicantTarget()
		{
			Target = a_target.Targetable,
			EffectMask = m_effectMask
		});
	}

	/// <summary>
	/// Revert the CombatEffect from the target.
	/// </summary>
	protected void Revert(CombatTarget a_target)
	{
		// Takes the earliest record for this Targetable; when there is no record, nothing is
		// reverted.
		ApplicantTarget applicantTarget = m_targets.FirstOrDefault(t => t.Target == a_target.Targetable);
		if (applicantTarget != null)
		{
			CombatEffect.Revert(this, a_target, applicantTarget.EffectMask);
			m_targets.Remove(applicantTarget);
		}
	}

	public Targetable Source
	{
		get { return GetComponent<Targetable>(); }
	}

	public Model Model
	{
		get { return ModelUtils.GetModel(this); }
	}

	public EffectSet EffectSet
	{
		get { return m_effectSet; }
	}

	public CombatSourceInfo CombatSourceInfo
	{
		get { return m_combatSourceInfo; }
	}

	public CombatCategory Category
	{
		get { return m_category; }
	}

	public CombatStage Stage
	{
		get { return m_stage; }
	}

	public bool IsBlockable
	{
		get { return m_isBlockable; }
	}

	public bool IsInterceptable
	{
		get { return m_isInterceptable; }
	}

	public bool IgnoreBlock
	{
		get { return m_ignoreBlock; }
	}

	public CombatEffect[] CombatEffects
	{
		// return the combat effects attached to this game object
		get
		{
			// The effects are collected once, from the children of m_effects, or of this transform
			// when m_effects is unset; children added later are not seen.
			if (m_cachedCombatEffects == null)
			{
				m_cachedCombatEffects = (m_effects != null ? m_effects : transform).GetChildren<CombatEffect>().ToArray();
			}
			return m_cachedCombatEffects;
		}
	}
	
	#region ICombatProxyObserver

	/// <summary>
	/// Does nothing when Owner is null or doesn't implement ICombatProxyObserver.
	/// </summary>
	public void OnProxyEngaged(CombatProxy a_proxy)
	{
		(Owner as ICombatProxyObserver)?.OnProxyEngaged(a_proxy);
	}

	public void OnProxyDisengaged(CombatProxy a_proxy)
	{
		(Owner as ICombatProxyObserver)?.OnProxyDisengaged(a_proxy);
	}
	#endregion
}
