/// <summary>
/// All is 7, exactly Neutral, Enemy and Player combined; a new team bit needs All updated.
/// </summary>
public enum TeamType
{
	None,
	Neutral = 1,
	Enemy = 2,
	Player = 4,
	All = 7
}
