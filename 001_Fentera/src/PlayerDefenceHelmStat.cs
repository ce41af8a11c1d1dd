/// <summary>
/// Defence from the player's helm.
/// </summary>
public class PlayerDefenceHelmStat : PlayerDefenceStat
{
}
