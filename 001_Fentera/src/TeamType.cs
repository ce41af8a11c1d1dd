/// <summary>
/// All is 15, exactly Neutral, Enemy, Player and Environment combined; a new team bit needs All
/// updated.
/// </summary>
public enum TeamType
{
	None,
	Neutral = 1,
	Enemy = 2,
	Player = 4,
	Environment = 8,
	All = 15
}
