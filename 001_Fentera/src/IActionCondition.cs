/// <summary>
/// Condition that reports an integer check cost alongside its boolean Check.
/// </summary>
public interface IActionCondition
{
	int CheckCost { get; }

	bool Check();
}
