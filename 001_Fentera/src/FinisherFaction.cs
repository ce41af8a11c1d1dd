/// <summary>
/// Finisher faction; KallasBoss sits at 100, apart from Default at 0 and Norse at 1.
/// </summary>
public enum FinisherFaction
{
	Default,
	Norse,
	KallasBoss = 100
}
