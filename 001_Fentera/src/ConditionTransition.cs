/*
 * Condition that asks whether a running transition-capable action allows moving on. With m_from
 * set it tests that action. Otherwise it tests the IActionTransition that the owning action's
 * actor is running, and never the owning action itself.
 */
using Fentera;
using UnityEngine;

public class ConditionTransition : Condition
{
    [SerializeField] private Action m_from;
    [SerializeField] private bool m_checkPointOfNoReturn;

    public override bool Check()
    {
        if (!ReferenceEquals(m_from, null))
        {
            if (!m_from.IsRunning)
            {
                return false;
            }

            // A running m_from that does not implement IActionTransition fails.
            IActionTransition l_from = m_from as IActionTransition;
            if (l_from == null)
            {
                return false;
            }

            // With m_checkPointOfNoReturn, an action that cannot transition yet still passes until
            // it reaches its point of no return.
            return l_from.CanTransition || (m_checkPointOfNoReturn && !l_from.HasReachedPointOfNoReturn);
        }

        Action l_self = BehaviourUtils.GetAction(this);
        if (ReferenceEquals(l_self, null))
        {
            return false;
        }

        Actor l_actor = l_self.Actor;
        if (ReferenceEquals(l_actor, null))
        {
            return false;
        }

        IActionTransition l_action = l_actor.GetRunningAction<IActionTransition>();
        if (ReferenceEquals(l_action, null))
        {
            return false;
        }

        // Stops an action from treating itself as the action it transitions from.
        if (ReferenceEquals(l_action, l_self))
        {
            return false;
        }

        return l_action.CanTransition || (m_checkPointOfNoReturn && !l_action.HasReachedPointOfNoReturn);
    }
}
