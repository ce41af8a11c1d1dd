/// <summary>
/// Four disabled conditions valued 0 to 3; Stunned is the default.
/// </summary>
public enum DisabledState
{
	Stunned,
	Prone,
	Frozen,
	Snared
}
