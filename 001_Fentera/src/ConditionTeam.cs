/*
 * Condition that passes when the context targetable exists and belongs to m_team.
 */
using UnityEngine;

public class ConditionTeam : Condition
{
    [SerializeField] private BehaviourUtils.Context m_context;
    [SerializeField] private TeamType m_team;

    public override bool Check()
    {
        Targetable l_targetable = this.GetContextTargetable(m_context);
        if (ReferenceEquals(l_targetable, null))
        {
            return false;
        }

        return l_targetable.Team == m_team;
    }
}
