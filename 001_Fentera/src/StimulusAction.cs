/*
 * Stimulus carrying an Action and an ActionEvent, both matched by ConditionStimulusAction.
 */
using Fentera;

public class StimulusAction : Stimulus
{
    private Action m_action;
    private ActionEvent m_event;

    public StimulusAction(Action a_action, ActionEvent a_event)
    {
        m_action = a_action;
        m_event = a_event;
    }

    public Action Action
    {
        get { return m_action; }
    }

    public ActionEvent Event
    {
        get { return m_event; }
    }
}
