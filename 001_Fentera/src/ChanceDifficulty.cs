/// <summary>
/// Five difficulty steps valued 0 to 4, in the same order as WheelDifficulty.
/// </summary>
public enum ChanceDifficulty
{
	Easy,
	Medium,
	Hard,
	VeryHard,
	SuperHard
}
