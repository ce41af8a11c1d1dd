/*
 * Stimulus whose priority is 100, fifty above the base default of 50.
 */
using Fentera;

public class StimulusDeath : Stimulus
{
    public override int Priority
    {
        get { return base.Priority + 50; }
    }
}
