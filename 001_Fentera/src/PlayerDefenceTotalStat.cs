/// <summary>
/// The sum of the player's defence pieces, moved through its offset as they change.
/// </summary>
public class PlayerDefenceTotalStat : PlayerDefenceStat
{
}
