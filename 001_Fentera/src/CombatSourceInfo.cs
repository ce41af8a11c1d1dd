using System;

/// <summary>
/// Describes where an attack comes from (a weapon, a shield, a creature's claws) for the HUD and
/// the combat stats.
/// </summary>
[Serializable]
public class CombatSourceInfo
{
	public string Name;
}
