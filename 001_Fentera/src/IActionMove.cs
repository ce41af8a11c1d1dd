/// <summary>
/// Movement action exposing whether it is currently moving.
/// </summary>
public interface IActionMove
{
	bool Moving { get; }
}
