/*
 * The base for a buff that runs against one target controller. Activate, Update and Deactivate
 * call the subclass hooks only while a controller is held, and Deactivate then drops the
 * controller so the buff stays inert. ApplyEffects and RevertEffects apply the buff effect to the
 * controller's Targetable from the effect source's position, and the mask of the last application
 * is kept for the revert.
 */
using UnityEngine;

public abstract class CombatBuff
{
	private CombatEffectBuff m_effect;
	private Controller m_targetController;
	private int m_effectMask;

	public CombatBuff(CombatEffectBuff a_effect, Controller a_targetController)
	{
		m_effect = a_effect;
		m_targetController = a_targetController;
	}

	public bool IsActive
	{
		get { return m_targetController; }
	}

	public CombatEffectBuff Effect
	{
		get { return m_effect; }
	}

	protected Controller TargetController
	{
		get { return m_targetController; }
	}

	protected Targetable Target
	{
		get { return m_targetController.GetComponent<Targetable>(); }
	}

	public void Activate()
	{
		if (IsActive)
		{
			OnActivate();
		}
	}

	public void Deactivate()
	{
		if (IsActive)
		{
			OnDeactivate();
		}
		m_targetController = null;
	}

	public void Update()
	{
		if (IsActive)
		{
			OnUpdate();
		}
	}

	protected virtual void OnActivate()
	{
	}

	protected virtual void OnDeactivate()
	{
	}

	protected virtual void OnUpdate()
	{
	}

	protected void ApplyEffects()
	{
		if (IsActive)
		{
			Targetable souce = Target;
			m_effectMask = CombatEffect.Apply(Effect, new CombatTarget(souce), Effect.Source.transform);
		}
	}

	protected void RevertEffects()
	{
		if (IsActive)
		{
			Targetable souce = Target;
			CombatEffect.Revert(Effect, new CombatTarget(souce), m_effectMask);
		}
	}
}
