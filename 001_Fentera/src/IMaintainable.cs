/// <summary>
/// Object that runs maintenance and returns a boolean result.
/// </summary>
public interface IMaintainable
{
	bool RunMaintenance();
}
