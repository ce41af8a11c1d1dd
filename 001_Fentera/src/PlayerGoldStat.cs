/// <summary>
/// The player's gold, spent in shops and taken by thieves.
/// </summary>
public class PlayerGoldStat : PlayerIntStat
{
}
