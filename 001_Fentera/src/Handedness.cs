/// <summary>
/// Grip style as bits 1 to 8; Default is 0 and matches none of them.
/// </summary>
public enum Handedness
{
	OneHanded = 1,
	TwoHanded = 2,
	DualWielding = 4,
	Shield = 8,
	Default = 0
}
