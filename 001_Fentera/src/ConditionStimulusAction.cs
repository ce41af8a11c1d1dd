/*
 * Condition that passes only when the context actor's active stimulus is a StimulusAction for the
 * configured Action and event.
 */
using Fentera;
using UnityEngine;

public class ConditionStimulusAction : Condition
{
    [SerializeField] private BehaviourUtils.Context m_context;
    [SerializeField] private Action m_actionInstance;
    [SerializeField] private ActionEvent m_event;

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

        StimulusAction l_stimulus = l_agent.ActiveStimulus as StimulusAction;
        if (l_stimulus == null)
        {
            return false;
        }

        // Compared by reference, so another instance of the same action type does not match.
        if (!ReferenceEquals(m_actionInstance, l_stimulus.Action))
        {
            return false;
        }

        if (m_event != l_stimulus.Event)
        {
            return false;
        }

        return true;
    }
}
