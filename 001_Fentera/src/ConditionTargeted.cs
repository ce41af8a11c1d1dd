/*
 * Condition that resolves a targetable from the first context, then an actor from that targetable
 * through the second context, and passes when that actor's running targeting action aims at the
 * targetable.
 */
using UnityEngine;

public class ConditionTargeted : Condition
{
    [SerializeField] private BehaviourUtils.Context m_context;
    [SerializeField] private BehaviourUtils.Context m_contextsContext = BehaviourUtils.Context.Target;

    public override bool Check()
    {
        Targetable l_contextTargetable = this.GetContextTargetable(m_context);
        if (ReferenceEquals(l_contextTargetable, null))
        {
            return false;
        }

        // The second context is resolved relative to the targetable's GameObject, not this
        // condition.
        Actor l_contextActor = BehaviourUtils.GetContext<Actor>(l_contextTargetable.gameObject, m_contextsContext);
        if (ReferenceEquals(l_contextActor, null))
        {
            return false;
        }

        IActionTarget l_action = l_contextActor.GetRunningAction<IActionTarget>();
        if (l_action == null)
        {
            return false;
        }

        // Passes only when that action is aimed at the first context.
        return ReferenceEquals(l_action.Target, l_contextTargetable);
    }
}
