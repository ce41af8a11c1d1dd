/// <summary>
/// The leaderboards a challenge can report its score to. Each name is also the leaderboard's name
/// on the platform service.
/// </summary>
public enum LeaderboardType
{
	None,
	Endless,
}
