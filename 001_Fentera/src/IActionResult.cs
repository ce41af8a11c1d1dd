/// <summary>
/// Action exposing a single boolean Result.
/// </summary>
public interface IActionResult
{
	bool Result { get; }
}
