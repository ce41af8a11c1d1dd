/// <summary>
/// Action exposing the Targetable it works against.
/// </summary>
public interface IActionTarget
{
	Targetable Target { get; }
}
