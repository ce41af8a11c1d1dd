/*
 * Applies the effect's modifiers while exactly one live ally is found among all CombatManager
 * targets, and reverts them when that count moves away from one. The count is taken fresh on each
 * update with no distance check. m_wasSolo makes each switch apply or revert only once.
 */
using System;
using System.Linq;
using UnityEngine;

public class CombatBuffSolo : CombatBuff
{
	private bool m_wasSolo;

	public CombatBuffSolo(CombatEffectBuffSolo a_effect, Controller a_targetController) :
		base(a_effect, a_targetController)
	{
		
	}

	protected CombatEffectBuffSolo Effect
	{
		get
		{
			return base.Effect as CombatEffectBuffSolo;
		}
	}

	protected override void OnUpdate()
	{
		Targetable targetable = this.TargetController.GetComponent<Targetable>();
		int numAlliesInRange = CombatManager.Instance.Targets.Count(t => 
			targetable.IsAlly(t) &&
			t.Destroyable != null && !t.Destroyable.IsDead);

		bool isSolo = numAlliesInRange == 1;
		if (isSolo && !this.m_wasSolo)
		{
			this.ApplyEffects();
		}
		else if (!isSolo && this.m_wasSolo)
		{
			this.RevertEffects();
		}

		this.m_wasSolo = isSolo;
	}
}
