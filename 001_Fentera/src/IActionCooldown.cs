/// <summary>
/// Action that can report whether it is currently cooling down.
/// </summary>
public interface IActionCooldown
{
	bool IsCoolingDown { get; }
}
