/// <summary>
/// Defence from the player's shield.
/// </summary>
public class PlayerDefenceShieldStat : PlayerDefenceStat
{
}
