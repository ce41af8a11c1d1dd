/*
 * Stimulus carrying the Targetable passed at construction, read back through Attacker.
 */
using Fentera;

public class StimulusProneRoll : Stimulus
{
    private Targetable m_attacker;

    public StimulusProneRoll(Targetable a_attacker)
    {
        m_attacker = a_attacker;
    }

    public Targetable Attacker
    {
        get { return m_attacker; }
    }
}
