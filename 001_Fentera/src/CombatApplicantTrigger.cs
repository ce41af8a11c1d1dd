/*
 * Applies its effects to each Targetable that enters its trigger collider and reverts them on
 * exit, while ApplyToTargets is on. Targets are tracked whether or not it is on, so switching it
 * applies to, or reverts from, every tracked target.
 */
using System.Collections.Generic;
using UnityEngine;

public class CombatApplicantTrigger : CombatApplicant
{
	[SerializeField]
	private bool m_applyToTargets = true;

	List<Targetable> m_targets = new List<Targetable>();

	public List<Targetable> Targets { get { return m_targets; } }

	public bool ApplyToTargets
	{
		set
		{
			UnityEngine.Debug.Log(name + ".ApplyToTargets " + value + " (was " + m_applyToTargets + ")", this);
			// Only a real change acts, so setting the same value twice doesn't apply twice;
			// entries whose reference converts to false are skipped.
			if (m_applyToTargets != value)
			{
				m_applyToTargets = value;
				if (value)
				{
					UnityEngine.Debug.Log("apply " + m_targets.Count);
					for (int i = 0; i < m_targets.Count; i++)
					{
						Targetable targetable = m_targets[i];
						if (targetable)
						{
							UnityEngine.Debug.Log("apply " + targetable, targetable);
							Apply(GetTarget(targetable), transform);
						}
					}
				}
				else
				{
					UnityEngine.Debug.Log("revert " + m_targets.Count);	
					for (int i = 0; i < m_targets.Count; i++)
					{
						Targetable targetable = m_targets[i];
						if (targetable)
						{
							UnityEngine.Debug.Log("revert " + targetable, targetable);		
							Revert(GetTarget(targetable));
						}
					}
				}
			}
		}
	}

	private void OnTriggerEnter(Collider a_other)
	{
		Targetable targetable = TargetUtils.GetTargetable(a_other);
		if (targetable != null)
		{
			// A Targetable that is reported twice is listed twice and gets two applications.
			m_targets.Add(targetable);
			if (m_applyToTargets)
			{
				Apply(GetTarget(targetable), transform);
			}
		}
	}

	private void OnTriggerExit(Collider a_other)
	{
		Targetable targetable = TargetUtils.GetTargetable(a_other);
		if (targetable != null)
		{
			m_targets.Remove(targetable);
			if (m_applyToTargets)
			{
				Revert(GetTarget(targetable));
			}
		}
	}
}
