// Stand-in for Steamworks.NET's SteamUserStats: achievements and leaderboards of the local user, kept in the local store file.
using System;

namespace Steamworks
{
    public static class SteamUserStats
    {
        /// <summary>
        /// Any non-empty name is accepted and recorded, unlike Steam, which returns false for a
        /// name that is not an achievement defined for the app.
        /// </summary>
        public static bool SetAchievement(string a_pchName)
        {
            if (string.IsNullOrEmpty(a_pchName))
            {
                return false;
            }
            if (!LocalSteamStore.Stats.Achievements.ContainsKey(a_pchName))
            {
                LocalSteamStore.Stats.Achievements[a_pchName] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            }
            return true;
        }

        public static bool StoreStats()
        {
            LocalSteamStore.Save();
            return true;
        }

        /// <summary>
        /// The local platform holds every leaderboard the game asks for; one is added to the store on its first lookup.
        /// </summary>
        public static SteamAPICall_t FindLeaderboard(string a_pchLeaderboardName)
        {
            var result = new LeaderboardFindResult_t();
            if (!string.IsNullOrEmpty(a_pchLeaderboardName))
            {
                var boards = LocalSteamStore.Stats.Leaderboards;
                int index = boards.FindIndex(b => b.Name == a_pchLeaderboardName);
                if (index < 0)
                {
                    boards.Add(new LocalLeaderboard { Name = a_pchLeaderboardName });
                    index = boards.Count - 1;
                    LocalSteamStore.Save();
                }
                result.m_hSteamLeaderboard = new SteamLeaderboard_t((ulong)index + 1);
                result.m_bLeaderboardFound = 1;
            }
            return CallResult.Complete(result);
        }

        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t a_hSteamLeaderboard, ELeaderboardUploadScoreMethod a_eLeaderboardUploadScoreMethod, int a_nScore, int[] a_pScoreDetails, int a_cScoreDetailsCount)
        {
            var result = new LeaderboardScoreUploaded_t { m_hSteamLeaderboard = a_hSteamLeaderboard, m_nScore = a_nScore };
            var boards = LocalSteamStore.Stats.Leaderboards;
            ulong index = a_hSteamLeaderboard.m_SteamLeaderboard;
            if (index >= 1 && index <= (ulong)boards.Count)
            {
                LocalLeaderboard board = boards[(int)index - 1];
                bool hadScore = board.HasScore;
                bool keep = a_eLeaderboardUploadScoreMethod == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest && hadScore && board.Score >= a_nScore;
                if (!keep)
                {
                    int count = Math.Max(0, Math.Min(a_cScoreDetailsCount, a_pScoreDetails == null ? 0 : a_pScoreDetails.Length));
                    board.Details = new int[count];
                    Array.Copy(a_pScoreDetails ?? new int[0], board.Details, count);
                    result.m_bScoreChanged = (byte)(!hadScore || board.Score != a_nScore ? 1 : 0);
                    board.Score = a_nScore;
                    board.HasScore = true;
                    LocalSteamStore.Save();
                }
                result.m_bSuccess = 1;
                // Ranks come from the single local user rather than the board's real global ranks
                // as in Steam: the new rank is always 1, and the previous rank is 1 if a score was
                // already held, else 0.
                result.m_nGlobalRankPrevious = hadScore ? 1 : 0;
                result.m_nGlobalRankNew = 1;
            }
            return CallResult.Complete(result);
        }
    }
}
