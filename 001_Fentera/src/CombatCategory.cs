/// <summary>
/// Attack kinds as single bits; Melee is the union 3, All is 127, and Unknown is 0.
/// </summary>
public enum CombatCategory
{
	LightMelee = 1,
	HeavyMelee = 2,
	Ranged = 4,
	Ability = 8,
	Artifact = 0x10,
	Parry = 0x20,
	AirMelee = 0x40,
	Melee = LightMelee | HeavyMelee,
	All = LightMelee | HeavyMelee | Ranged | Ability | Artifact | Parry | AirMelee,
	Unknown = 0
}
