/// <summary>
/// Side a finisher uses; Front is 0 and the default.
/// </summary>
public enum FinisherDirection
{
	Front,
	Back
}
