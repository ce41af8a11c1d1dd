/// <summary>
/// Replay adjustment: an integer difficulty offset and a float time offset.
/// </summary>
public struct PendulumReplay
{
	public int DifficultyOffset;

	public float TimeOffset;
}
