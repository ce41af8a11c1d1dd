/// <summary>
/// Relationships as bits 1 to 8; no member equals 0.
/// </summary>
public enum RelationshipType
{
	Enemy = 1,
	Ally = 2,
	Self = 4,
	Neutral = 8
}
