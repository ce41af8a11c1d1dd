/*
 * Condition that passes when the context actor's active stimulus is a StimulusOrder whose order
 * equals m_order.
 */
using UnityEngine;

public class ConditionStimulusOrder : Condition
{
    [SerializeField] private BehaviourUtils.Context m_context;
    [SerializeField] private string m_order;

    public override Stimulus.Mode StimulusMode
    {
        get { return Stimulus.Mode.Exclusive; }
    }

    public override bool Check()
    {
        Actor l_agent = this.GetContextActor(m_context);
        if (ReferenceEquals(l_agent, null))
        {
            return false;
        }

        StimulusOrder l_stimulus = l_agent.ActiveStimulus as StimulusOrder;
        if (l_stimulus == null)
        {
            return false;
        }

        // Ordinal, case-sensitive string equality; null matches only null.
        return l_stimulus.Order == m_order;
    }
}
