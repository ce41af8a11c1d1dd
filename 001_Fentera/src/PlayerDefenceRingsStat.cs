/// <summary>
/// Defence from the rings the player wears.
/// </summary>
public class PlayerDefenceRingsStat : PlayerDefenceStat
{
}
