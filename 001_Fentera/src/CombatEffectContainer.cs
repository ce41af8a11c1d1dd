/*
 * A MonoBehaviour that serves combat settings set in the inspector, plus a cached list of child
 * CombatEffects, through ICombatEffectContainer. It passes proxy engage and disengage calls on to
 * its Owner. Start finds the owning Controller among the parents, and Source, Model and EffectSet
 * read from that Controller, so they need Start to have run. Apply hands this container, the
 * target and the origin to CombatEffect.Apply.
 */
using UnityEngine;
using System.Linq;

public class CombatEffectContainer : MonoBehaviour, ICombatProxyObserver, ICombatEffectContainer
{
	[SerializeField] private CombatSource m_combatSource;
	[SerializeField] private Transform m_effects;
	[SerializeField] private CombatCategory m_category;
	[SerializeField] private CombatStage m_stage;
	[SerializeField] private bool m_isBlockable;
	[SerializeField] private bool m_isInterceptable;
	[SerializeField] private bool m_ignoreBlock;
	private MonoBehaviour m_owner;
	private Controller m_controller;
	private CombatEffect[] m_cachedCombatEffects;

	public MonoBehaviour Owner
	{
		get
		{
			return this.m_owner;
		}
		set
		{
			this.m_owner = value;
		}
	}

	private Controller Controller
	{
		get
		{
			return this.m_controller;
		}
	}

	private void Start()
	{
		this.m_controller = ObjectUtils.GetParent<Controller>(this.transform.parent);
	}

	public void Apply(CombatTarget a_target, Transform a_origin)
	{
		CombatEffect.Apply((ICombatEffectContainer)this, a_target, a_origin);
	}

	#region ICombatProxyObserver 

	public void OnProxyEngaged(CombatProxy a_proxy)
	{
		// A null Owner, or one that does not implement ICombatProxyObserver, makes the call do
		// nothing.
		ICombatProxyObserver behaviour = this.m_owner as ICombatProxyObserver;
		if (behaviour != null)
		{
			behaviour.OnProxyEngaged(a_proxy);
		}
	}

	public void OnProxyDisengaged(CombatProxy a_proxy)
	{
		ICombatProxyObserver behaviour = this.m_owner as ICombatProxyObserver;
		if (behaviour != null)
		{
			behaviour.OnProxyDisengaged(a_proxy);
		}
	}
	#endregion

	#region ICombatEffectContainer 

	public Targetable Source
	{
		get
		{
			return this.m_controller.GetComponent<Targetable>();
		}
	}

	public Model Model
	{
		get
		{
			return this.m_controller.Model;
		}
	}

	public EffectSet EffectSet
	{
		get
		{
			return this.m_controller.EffectSet;
		}
	}

	public CombatSourceInfo CombatSourceInfo
	{
		get
		{
			// Rebuilt on every read from the current Source rather than cached.
			return CombatUtils.GetCombatSourceInfo(this.Source, this.m_combatSource);
		}
	}

	public CombatCategory Category
	{
		get
		{
			return this.m_category;
		}
	}

	public CombatStage Stage
	{
		get
		{
			return this.m_stage;
		}
	}

	public bool IsBlockable
	{
		get
		{
			return this.m_isBlockable;
		}
	}

	public bool IsInterceptable
	{
		get
		{
			return this.m_isInterceptable;
		}
	}

	public bool IgnoreBlock
	{
		get
		{
			return this.m_ignoreBlock;
		}
	}

	public CombatEffect[] CombatEffects
	{
		get
		{
			// Built on first read from the children of m_effects, or of this transform when
			// m_effects is unset, then reused; child effects added later are not seen.
			if (this.m_cachedCombatEffects == null)
			{
				this.m_cachedCombatEffects = ObjectUtils.GetChildren<CombatEffect>(this.m_effects != null ? this.m_effects : this.transform).ToArray();
			}

			return this.m_cachedCombatEffects;
		}
	}
	#endregion
}
