/// <summary>
/// Armour weight classes ordered 0 to 2, from Light to Heavy.
/// </summary>
public enum ArmourCategory
{
	Light,
	Medium,
	Heavy
}
