/// <summary>
/// Platforms as bits 1, 2 and 4; no member equals 0.
/// </summary>
public enum SplashPlatform
{
	PC = 1,
	XBoxOne = 2,
	PS4 = 4
}
