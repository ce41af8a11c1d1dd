/// <summary>
/// Where an ability comes from; None is 0, the default for unset fields.
/// </summary>
public enum AbilitySource
{
	None,
	Weapon,
	Artifact
}
