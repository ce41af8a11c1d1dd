using System.Linq;
using UnityEngine;

/// <summary>
/// One effect of an attack, ability, buff or applicant (its container). Effects sit as children of
/// their container and are applied together with Apply; an effect can itself hold effects, so it
/// is a container too and passes the container questions on to the container that applied it.
/// </summary>
public class CombatEffect : MonoBehaviour, ICombatEffectContainer
{
	#region Types

	/// <summary>
	/// Everything an effect needs to know when it is applied or reverted.
	/// </summary>
	public class ApplyContext
	{
		public CombatTarget Target;
		public Transform Origin;
		public bool Blocked;
		public bool BlockBreaker;
	}

	#endregion Types

	#region Static Variables

	/// <summary>
	/// Cleared while combat is not running (level in and out) so that no effect lands.
	/// </summary>
	public static bool CanProcess = true;

	/// <summary>
	/// Effects beyond this index of a container can't be reverted (the mask is an int).
	/// </summary>
	private const int k_maxMaskedEffects = 32;

	#endregion

	#region Inspector Variables

	[SerializeField]
	private Transform m_effects;
	[SerializeField]
	private bool m_affectsProtection;
	[SerializeField]
	private bool m_blockBreaker;

	#endregion

	#region Member Variables

	private ICombatEffectContainer m_container;
	private CombatEffect[] m_cachedCombatEffects;

	#endregion

	#region Properties

	/// <summary>
	/// The container that applied this effect last.
	/// </summary>
	public ICombatEffectContainer Container
	{
		get { return m_container; }
		set { m_container = value; }
	}

	/// <summary>
	/// Whether this effect, when it holds effects, lets them reach a target's protection.
	/// </summary>
	public bool AffectsProtection
	{
		get { return m_affectsProtection; }
	}

	public Targetable Source
	{
		get { return m_container != null ? m_container.Source : GetComponentInParent<Targetable>(); }
	}

	public Model Model
	{
		get { return m_container != null ? m_container.Model : ModelUtils.GetModel(this); }
	}

	public EffectSet EffectSet
	{
		get { return m_container != null ? m_container.EffectSet : null; }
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
		get { return m_container != null ? m_container.CombatSourceInfo : null; }
	}

	public CombatCategory Category
	{
		get { return m_container != null ? m_container.Category : CombatCategory.Unknown; }
	}

	public CombatStage Stage
	{
		get { return m_container != null ? m_container.Stage : default(CombatStage); }
	}

	public bool IsBlockable
	{
		get { return m_container != null && m_container.IsBlockable; }
	}

	public bool IsInterceptable
	{
		get { return m_container != null && m_container.IsInterceptable; }
	}

	public bool IgnoreBlock
	{
		get { return m_container != null && m_container.IgnoreBlock; }
	}

	#endregion

	#region Static Functions

	/// <summary>
	/// Applies every effect of a_container to a_target; returns the mask of the effects that took
	/// hold, for Revert.
	/// </summary>
	public static int Apply(ICombatEffectContainer a_container, CombatTarget a_target, Transform a_origin)
	{
		if (!CanProcess || a_container == null)
		{
			return 0;
		}

		CombatEffect[] effects = a_container.CombatEffects;
		if (effects == null)
		{
			return 0;
		}

		ApplyContext context = CreateContext(a_container, a_target, a_origin);

		int mask = 0;
		for (int effectIdx = 0; effectIdx < effects.Length; ++effectIdx)
		{
			CombatEffect effect = effects[effectIdx];
			if (effect == null || !effect.isActiveAndEnabled)
			{
				continue;
			}

			effect.Container = a_container;
			ApplyContext effectContext = context;
			if (effect.m_blockBreaker)
			{
				effectContext = new ApplyContext() { Target = context.Target, Origin = context.Origin, Blocked = context.Blocked, BlockBreaker = true };
			}

			if (effect.OnApply(effectContext) && effectIdx < k_maxMaskedEffects)
			{
				mask |= 1 << effectIdx;
			}
		}

		return mask;
	}

	/// <summary>
	/// Reverts the effects of a_container that a_mask says took hold on a_target.
	/// </summary>
	public static void Revert(ICombatEffectContainer a_container, CombatTarget a_target, int a_mask)
	{
		if (a_container == null || a_mask == 0)
		{
			return;
		}

		CombatEffect[] effects = a_container.CombatEffects;
		if (effects == null)
		{
			return;
		}

		ApplyContext context = CreateContext(a_container, a_target, null);

		int count = Mathf.Min(effects.Length, k_maxMaskedEffects);
		for (int effectIdx = 0; effectIdx < count; ++effectIdx)
		{
			if ((a_mask & (1 << effectIdx)) == 0)
			{
				continue;
			}

			CombatEffect effect = effects[effectIdx];
			if (effect != null)
			{
				effect.Container = a_container;
				effect.OnRevert(context);
			}
		}
	}

	private static ApplyContext CreateContext(ICombatEffectContainer a_container, CombatTarget a_target, Transform a_origin)
	{
		// A hit is blocked when the target is blocking a blockable attack that does not ignore blocks
		bool blocked = false;
		Targetable targetable = a_target.Targetable;
		if (targetable != null && a_container.IsBlockable && !a_container.IgnoreBlock)
		{
			Controller controller = targetable.Controller;
			blocked = controller != null && controller.Blocking;
		}

		return new ApplyContext()
		{
			Target = a_target,
			Origin = a_origin,
			Blocked = blocked,
			BlockBreaker = false
		};
	}

	#endregion

	#region Virtual Functions

	/// <summary>
	/// Applies this effect; returns whether it took hold (and so can be reverted). The base applies
	/// the effects this effect holds.
	/// </summary>
	protected virtual bool OnApply(ApplyContext a_context)
	{
		if (CombatEffects.Length == 0)
		{
			return false;
		}

		return Apply(this, a_context.Target, a_context.Origin) != 0;
	}

	/// <summary>
	/// Undoes what OnApply did on a_context.Target.
	/// </summary>
	protected virtual void OnRevert(ApplyContext a_context)
	{
		if (CombatEffects.Length > 0)
		{
			Revert(this, a_context.Target, ~0);
		}
	}

	#endregion
}
