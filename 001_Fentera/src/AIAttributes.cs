/*
 * Applies the CombatEffects under this object to the parent's Targetable, once, at Start. The
 * component serves as its own ICombatEffectContainer, with no source info, an unknown category, no
 * stage and no blocking or interception. When the brimstone-only flag is set, nothing is applied
 * unless the parent has an AI whose spawner reports Brimstone. Effects come from m_effects, or
 * from this transform's children when it is unset.
 */
using UnityEngine;
using System.Linq;

public class AIAttributes : MonoBehaviour, ICombatEffectContainer
{
	[SerializeField]
	private	Transform			m_effects						= null;

	[SerializeField]
	private	EffectSet			m_effectSet						= null;

	[SerializeField]
	private	bool				m_onlyApplyIfBrimstone			= false;

	// Cached At Runtime
	private	Model				m_model							= null;

	private	CombatEffect[]		m_cachedCombatEffects			= null;

	private	Targetable			Targetable
	{
		get
		{
			// This is looked up on every read, so it relies on this object staying parented
			// directly under the Targetable.
			return transform.parent.GetComponent<Targetable>();
		}
	}

	private void Start()
	{
		if( m_onlyApplyIfBrimstone == true )
		{
			AI ai = transform.parent.GetComponent<AI>();
			if( ai == null || ai.Spawner.Brimstone == false )
			{
				return;
			}
		}

		m_model = ModelUtils.GetModel( transform.parent );

		if( m_effectSet != null )
		{
			m_effectSet.Init();
		}

		CombatEffect.Apply( this, new CombatTarget( Targetable ), transform );
	}
	
	public Targetable Source
	{
		get
		{
			return Targetable;
		}
	}
	
	public Model Model
	{
		get
		{
			return m_model;
		}
	}
	
	public EffectSet EffectSet
	{
		get
		{
			return m_effectSet;
		}
	}
	
	public CombatSourceInfo CombatSourceInfo
	{
		get
		{
			return null;
		}
	}
	
	public CombatCategory Category
	{
		get
		{
			return CombatCategory.Unknown;
		}
	}
	
	public CombatStage Stage
	{
		get
		{
			return CombatStage.None;
		}
	}
	
	public bool IsBlockable
	{
		get
		{
			return false;
		}
	}
	
	public bool IsInterceptable
	{
		get
		{
			return false;
		}
	}

	public bool IgnoreBlock
	{
		get
		{
			return false;
		}
	}
	
	public CombatEffect[] CombatEffects
	{
		get
		{
			if( m_cachedCombatEffects == null )
			{
				// The array is built on the first read and cached, so CombatEffect children added
				// later are never picked up.
				m_cachedCombatEffects = m_effects != null ? m_effects.GetChildren<CombatEffect>().ToArray() : transform.GetChildren<CombatEffect>().ToArray();
			}
			return m_cachedCombatEffects;
		}
	}
}
