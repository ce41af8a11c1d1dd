/// <summary>
/// Score categories valued 0 to 4, with Special last.
/// </summary>
public enum ScoreCategoryEnum
{
	CompletedTrialCards,
	SacrificedEquipment,
	SacrificedBlessings,
	WillingCurses,
	Special
}
