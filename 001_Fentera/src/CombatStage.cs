/// <summary>
/// Bit values 1, 2 and 4; an unset CombatStage equals none of them.
/// </summary>
public enum CombatStage
{
	Start = 1,
	Mid = 2,
	End = 4
}
