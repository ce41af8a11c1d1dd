/// <summary>
/// Finisher range: Short is 0 and the default, Long is 1.
/// </summary>
public enum FinisherDistance
{
	Short,
	Long
}
