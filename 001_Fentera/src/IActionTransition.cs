/// <summary>
/// Action telling whether it may transition and whether it is past its point of no return.
/// </summary>
public interface IActionTransition
{
	bool CanTransition { get; }

	bool HasReachedPointOfNoReturn { get; }
}
