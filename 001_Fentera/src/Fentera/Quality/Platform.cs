namespace Fentera.Quality
{
	/// <summary>
	/// The platforms the game's settings and quality levels tell apart.
	/// </summary>
	public enum Platform
	{
		Windows,
		Mac,
		Linux,
		PS4,
		XboxOne,
		Switch
	}
}
