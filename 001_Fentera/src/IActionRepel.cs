/// <summary>
/// Action exposing a single integer Repellent value.
/// </summary>
public interface IActionRepel
{
	int Repellent { get; }
}
