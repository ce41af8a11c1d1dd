/*
 * Condition that passes while m_from runs and either allows transition or has counter mode None;
 * an unset m_from fails.
 */
using Fentera;
using UnityEngine;

public class ConditionTransitionCounter : Condition
{
    [SerializeField] private ActionCounter m_from;

    public override bool Check()
    {
        if (!ReferenceEquals(m_from, null))
        {
            if (!m_from.IsRunning)
            {
                return false;
            }

            return m_from.CanTransition || m_from.Mode == CounterMode.None;
        }

        return false;
    }
}
