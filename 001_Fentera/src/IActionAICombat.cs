/// <summary>
/// AI combat action contract exposing a single read-only IsPolite flag.
/// </summary>
public interface IActionAICombat
{
	bool IsPolite { get; }
}
