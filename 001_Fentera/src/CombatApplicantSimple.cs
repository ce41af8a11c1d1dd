/*
 * Applies its effects once at Start, to the target GetTarget chooses when given no argument, and
 * reverts them for that target when its Destroyable reports destruction.
 */
using UnityEngine;

public class CombatApplicantSimple : CombatApplicant
{
	CombatTarget m_target;

	protected override void Start()
	{
		base.Start();

		m_target = GetTarget();
		Apply(m_target, transform);
	}

	private void OnEnable()
	{
		Destroyable destroyable = GetComponent<Destroyable>();
		if (destroyable)
		{
			destroyable.OnDestroyed += OnDestroyed;
		}
	}
	
	private void OnDisable()
	{
		Destroyable destroyable = GetComponent<Destroyable>();
		if (destroyable)
		{
			destroyable.OnDestroyed -= OnDestroyed;
		}
	}

	void OnDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
	{
		Revert(m_target);
	}
}
