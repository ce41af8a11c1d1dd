/// <summary>
/// Five difficulty steps valued 0 to 4, in the same order as ChanceDifficulty.
/// </summary>
public enum WheelDifficulty
{
	Easy,
	Medium,
	Hard,
	VeryHard,
	SuperHard
}
