/*
 * Condition that passes when the context actor's active stimulus is a StimulusEvent whose event
 * equals the configured string.
 */
using UnityEngine;

public class ConditionStimulusEvent : Condition
{
    [SerializeField] private BehaviourUtils.Context m_context;
    [SerializeField] private string m_event;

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

        StimulusEvent l_stimulus = l_agent.ActiveStimulus as StimulusEvent;
        if (l_stimulus == null)
        {
            return false;
        }

        // Ordinal, case-sensitive equality; a null m_event matches only a null stimulus event.
        return l_stimulus.Event == m_event;
    }
}
