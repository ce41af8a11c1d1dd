namespace Fentera.Settings
{
	/// <summary>
	/// Vertical sync as the player picks it: Half syncs every second refresh, Adaptive lets late
	/// frames through.
	/// </summary>
	public enum VSyncSetting
	{
		Off,
		On,
		Half,
		Adaptive
	}
}
