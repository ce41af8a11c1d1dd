using Fentera;
using UnityEngine;

/// <summary>
/// Condition like ConditionTransition but for melee actions, which also passes once the melee
/// action has landed a hit.
/// </summary>
public class ConditionTransitionHasHit : Condition
{
    [SerializeField] private ActionMelee m_from;
    [SerializeField] private bool m_checkPointOfNoReturn;

    public override bool Check()
    {
        if (m_from != null)
        {
            if (!m_from.IsRunning)
            {
                return false;
            }

            ActionMelee l_from = m_from;
            if (l_from == null)
            {
                return false;
            }

            return l_from.CanTransition || (m_checkPointOfNoReturn && !l_from.HasReachedPointOfNoReturn) || l_from.HasHit;
        }

        // Without m_from, uses the melee action this condition's actor is running, excluding the
        // one this condition belongs to.
        Actor l_actor = BehaviourUtils.GetActor(this);
        if (l_actor == null)
        {
            return false;
        }

        ActionMelee l_action = l_actor.GetRunningAction<ActionMelee>();
        if (l_action == null)
        {
            return false;
        }

        if (l_action == BehaviourUtils.GetAction(this))
        {
            return false;
        }

        return l_action.CanTransition || (m_checkPointOfNoReturn && !l_action.HasReachedPointOfNoReturn) || l_action.HasHit;
    }
}
