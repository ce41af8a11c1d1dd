/// <summary>
/// Player gender choice; Female is 0 and the default.
/// </summary>
public enum PlayerGender
{
	Female,
	Male
}
