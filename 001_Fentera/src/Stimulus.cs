/*
 * Base for actor stimuli, with a default priority of 50 and a rule for combining stimulus modes.
 */
using System;

[Serializable]
public abstract class Stimulus
{
    public enum Mode
    {
        None,
        Exclusive,
        Mixed,
    }

    protected Stimulus()
    {
    }

    public virtual int Priority
    {
        get { return 50; }
    }

    /// <summary>
    /// None only when both are None, Exclusive only when both are Exclusive; any mix, such as None
    /// with Exclusive, gives Mixed.
    /// </summary>
    public static Mode CombineModes(Mode a_lhs, Mode a_rhs)
    {
        if (a_lhs == Mode.None && a_rhs == Mode.None)
        {
            return Mode.None;
        }

        if (a_lhs == Mode.Exclusive && a_rhs == Mode.Exclusive)
        {
            return Mode.Exclusive;
        }

        return Mode.Mixed;
    }
}
