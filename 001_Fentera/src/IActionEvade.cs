/// <summary>
/// Evade action that reports whether it is vulnerable and lets its evade be consumed.
/// </summary>
public interface IActionEvade
{
	bool Vulnerable { get; }

	void ConsumeEvade();
}
