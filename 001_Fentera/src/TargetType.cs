/// <summary>
/// Target kinds; None is 0 and the default.
/// </summary>
public enum TargetType
{
	None,
	Melee,
	Prone
}
