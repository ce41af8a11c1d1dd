/// <summary>
/// Action exposing a single read-only IsProne flag.
/// </summary>
public interface IActionProne
{
	bool IsProne { get; }
}
