/*
 * Starts the game with StartGame, calls AchievementManager and LeaderboardManager, and checks the
 * results in three places: the Achievement objects, the profile's global key data, and the
 * userstats.json file the platform writes under m_dataPath. The second test calls StartGame twice
 * and relies on the first run's saved profile still being there for the second to load. The
 * leaderboard test steps frames after each report before reading the file back.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// Achievements and leaderboards on a started game: the scene lists two achievements, which their loader makes once
    /// the game has started, and the leaderboard manager reports to the platform's board named by the leaderboard type.
    /// The platform is the local Steam stand-in, which keeps them in the data folder.
    /// </summary>
    public class AchievementTests : EngineTest
    {
        private static Achievement Find(string a_id)
        {
            // Single fails the test if the id is missing or appears twice among the loaded
            // achievements.
            return AchievementManager.Instance.Achievements.Single(a_achievement => a_achievement.Id == a_id);
        }

        /// <summary>
        /// Whether the platform's store file holds the achievement unlocked.
        /// </summary>
        private bool OnPlatform(string a_steamId)
        {
            string path = Path.Combine(m_dataPath, "Steam", "userstats.json");
            // Before anything has reached the platform the file may not exist yet, so a missing
            // file means not unlocked rather than an exception.
            if (!File.Exists(path))
            {
                return false;
            }
            using (JsonDocument stats = JsonDocument.Parse(File.ReadAllText(path)))
            {
                // Only the key's presence counts, not its value.
                return stats.RootElement.GetProperty("Achievements").TryGetProperty(a_steamId, out _);
            }
        }

        private int BoardScore(string a_name)
        {
            // Unlike OnPlatform there is no existence check, so calling this before any score was
            // reported throws.
            using (JsonDocument stats = JsonDocument.Parse(File.ReadAllText(Path.Combine(m_dataPath, "Steam", "userstats.json"))))
            {
                // Exactly one board with the name must exist, or Single throws.
                JsonElement board = stats.RootElement.GetProperty("Leaderboards").EnumerateArray().Single(a_board => a_board.GetProperty("Name").GetString() == a_name);
                return board.GetProperty("Score").GetInt32();
            }
        }

        [Fact]
        public void AnUnlockIsKeptInTheProfilesAndReachesThePlatformAndNothingIsUnlockedOnceDisabled()
        {
            StartGame(Campaign, 60);
            AchievementManager manager = AchievementManager.Instance;
            Achievement first = Find("FirstAchievement");
            Achievement second = Find("SecondAchievement");

            manager.UnlockAchievement(first);

            Assert.True(first.IsUnlocked);
            // An unlock is stored under "ACHIEVEMENT_" plus the achievement's Id, with the value
            // 1.
            Assert.Equal(1, ProfileManager.Instance.ProfileCollection.GlobalKeyData.GetInt("ACHIEVEMENT_FirstAchievement", 0));
            // The platform knows the achievement by a different id than the game does.
            Assert.True(OnPlatform("ACH_FIRST"));
            Assert.False(OnPlatform("ACH_SECOND"));

            // Once disabled, an unlock changes neither the achievement nor the platform.
            manager.DisableAchievements();
            manager.UnlockAchievement(second);

            Assert.False(second.IsUnlocked);
            Assert.False(OnPlatform("ACH_SECOND"));
        }

        [Fact]
        public void AnUnlockThePlatformWasNotToldOfReachesItWhenTheAchievementsLoad()
        {
            StartGame(Campaign, 60);
            // The key is written directly, bypassing the manager, so the platform is never told,
            // as the next assert confirms.
            ProfileManager.Instance.ProfileCollection.GlobalKeyData.SetInt("ACHIEVEMENT_SecondAchievement", 1);
            ProfileManager.Instance.SaveAsync();
            Assert.False(OnPlatform("ACH_SECOND"));

            // The restart loads the saved key, marks SecondAchievement unlocked from it and only
            // then sends it to the platform.
            StartGame(Campaign, 60);

            Assert.True(Find("SecondAchievement").IsUnlocked);
            Assert.False(Find("FirstAchievement").IsUnlocked);
            Assert.True(OnPlatform("ACH_SECOND"));
        }

        [Fact]
        public void AReportedScoreReachesTheBoardOfItsTypeWhichKeepsTheBest()
        {
            StartGame(Campaign, 60);
            LeaderboardManager leaderboards = LeaderboardManager.Instance;

            leaderboards.ReportScore(LeaderboardType.Endless, 100);
            // Two frames are stepped before the file is read.
            Step(2);
            Assert.Equal(100, BoardScore("Endless"));

            // A lower score leaves the board alone: 50 after 100 keeps 100, while 150 then
            // replaces it.
            leaderboards.ReportScore(LeaderboardType.Endless, 50);
            Step(2);
            Assert.Equal(100, BoardScore("Endless"));

            leaderboards.ReportScore(LeaderboardType.Endless, 150);
            Step(2);
            Assert.Equal(150, BoardScore("Endless"));
        }
    }
}
