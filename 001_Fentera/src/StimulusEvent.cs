/*
 * Stimulus carrying an event string that ConditionStimulusEvent compares against.
 */
using Fentera;

public class StimulusEvent : Stimulus
{
    private string m_event;

    public StimulusEvent(string a_event)
    {
        m_event = a_event;
    }

    public string Event
    {
        get { return m_event; }
    }
}
