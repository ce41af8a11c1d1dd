/// <summary>
/// Weapon kinds as bits 1 to 8; no member equals 0.
/// </summary>
public enum WeaponCategory
{
	Axe = 1,
	Mace = 2,
	Sword = 4,
	Polearm = 8
}
