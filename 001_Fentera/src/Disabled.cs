/// <summary>
/// Plain disable data: two float timings and a lock flag, all zero or false by default.
/// </summary>
public struct Disabled
{
	public float Time;

	public float Duration;

	public bool Locked;
}
