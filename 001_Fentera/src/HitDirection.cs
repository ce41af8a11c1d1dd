/// <summary>
/// Horizontal hit direction; Forward is 0 and the default.
/// </summary>
public enum HitDirection
{
	Forward,
	Left,
	Right
}
