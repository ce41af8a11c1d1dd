/*
 * Stimulus carrying an order string that ConditionStimulusOrder compares against.
 */
using Fentera;

public class StimulusOrder : Stimulus
{
    private string m_order;

    public StimulusOrder(string a_order)
    {
        m_order = a_order;
    }

    public string Order
    {
        get { return m_order; }
    }
}
