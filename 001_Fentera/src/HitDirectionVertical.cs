/// <summary>
/// Vertical hit kind; Normal is 0 and the default.
/// </summary>
public enum HitDirectionVertical
{
	Normal,
	Gut,
	Upward,
	Downward
}
