/// <summary>
/// Mod status shown in the UI; None is 0 and the default.
/// </summary>
public enum UIModStatus
{
	None,
	Loading,
	Warning
}
