/// <summary>
/// Bit values 1, 2, 4 and 8; an unset CombatStage is None and equals none of them.
/// </summary>
public enum CombatStage
{
	None = 0,
	Start = 1,
	Mid = 2,
	End = 4,
	Damage = 8
}
