/// <summary>
/// Card kinds valued 0 to 18; removing a _LEGACY member would renumber every later one.
/// </summary>
public enum CardType
{
	Encounter,
	Monster,
	Equipment,
	Gain,
	Generic,
	Blessing,
	Curse,
	Upgrade,
	Pain,
	Endless_LEGACY,
	Chance,
	Shop_LEGACY,
	Stat,
	Challenge,
	Companion,
	Utility,
	Customisation,
	Trial,
	Adventure
}
