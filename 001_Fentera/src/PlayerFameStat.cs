/// <summary>
/// The player's fame, earned through a run and counted towards its score.
/// </summary>
public class PlayerFameStat : PlayerIntStat
{
}
