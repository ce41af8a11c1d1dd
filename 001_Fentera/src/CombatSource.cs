/// <summary>
/// Three attack sources ordered 0 to 2; Primary is the default.
/// </summary>
public enum CombatSource
{
	Primary,
	Secondary,
	Tertiary
}
