/// <summary>
/// Stimulus with no data, identified by its type alone, as ConditionStimulus matches.
/// </summary>
public class StimulusBossStairs : Stimulus
{
}
