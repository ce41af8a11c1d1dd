/// <summary>
/// Whether all conditions or any one must hold; All is the default.
/// </summary>
public enum ConditionMode
{
	All,
	Any
}
