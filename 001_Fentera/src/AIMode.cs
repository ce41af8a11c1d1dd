/// <summary>
/// Two AI attack modes; Melee is 0, the default for unset fields.
/// </summary>
public enum AIMode
{
	Melee,
	Ranged
}
