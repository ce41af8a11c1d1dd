/// <summary>
/// Defence from the player's armour.
/// </summary>
public class PlayerDefenceArmourStat : PlayerDefenceStat
{
}
