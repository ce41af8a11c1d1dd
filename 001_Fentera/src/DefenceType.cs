/// <summary>
/// Defence slots valued 0 to 3, with Total placed after them at 4.
/// </summary>
public enum DefenceType
{
	Armour,
	Helm,
	Shield,
	Rings,
	Total
}
