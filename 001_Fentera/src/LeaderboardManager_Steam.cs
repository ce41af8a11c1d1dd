/*
 * Reports scores to Steam leaderboards in two asynchronous steps. ReportScore looks up the board
 * by name, and OnLeaderboardFound uploads the stored score, with OnLeaderboardScoresUploaded
 * logging the new rank. The call-result handlers exist only if Steam was initialised when Start
 * ran.
 */
using UnityEngine;
using Steamworks;

public class LeaderboardManager_Steam : LeaderboardManager
{
	public const string m_endlessLeaderboardURL = "http://steamcommunity.com/stats/YOUR_APP_ID/leaderboards/YOUR_LEADERBOARD_ID";

	private SteamLeaderboard_t m_currentLeaderboard;
    private int m_currentScore;
    private string m_currentLeaderboardId;

    protected CallResult<LeaderboardFindResult_t> m_leaderboardFindResult;
    protected CallResult<LeaderboardScoreUploaded_t> m_leaderboardScoresUploaded;

    /// <summary>
    /// Score and board name are stored in fields for the find callback. A second report before that
    /// callback overwrites them, so the latest values are uploaded.
    /// </summary>
    public override void ReportScore(LeaderboardType a_leaderboardType, int a_score)
    {
        m_currentScore = a_score;
        m_currentLeaderboardId = a_leaderboardType.ToString();

        if(SteamManager.Initialised && m_currentLeaderboardId != null)
        {
            SteamAPICall_t hSteamAPICall = SteamUserStats.FindLeaderboard(m_currentLeaderboardId);
            // Setting a new call replaces any pending find. The result arrives in
            // OnLeaderboardFound.
            m_leaderboardFindResult.Set(hSteamAPICall);
        }
        else
        {
            Debug.LogWarning("Couldn't report score to leaderboard. Please ensure Steam is initialised and that a leaderboard exists to report to.", this);
        }
    }

    void OnLeaderboardFound(LeaderboardFindResult_t pCallback, bool bIOFailure)
    {
        if (!SteamManager.Initialised)
            return;

        if (pCallback.m_bLeaderboardFound == 0 || bIOFailure)
        {
            Debug.LogWarning("Requested steam leaderboard cannot be found.", this);
        }
        else
        {
            m_currentLeaderboard = pCallback.m_hSteamLeaderboard;

            // KeepBest makes Steam keep the player's better score. No detail values are sent.
            SteamAPICall_t hSteamAPICall = SteamUserStats.UploadLeaderboardScore(m_currentLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, m_currentScore, new int[0], 0);
            m_leaderboardScoresUploaded.Set(hSteamAPICall);
        }
    }

    void OnLeaderboardScoresUploaded(LeaderboardScoreUploaded_t pCallback, bool bIOFailure)
    {
        if (!SteamManager.Initialised)
            return;

        if (pCallback.m_bSuccess == 0 || bIOFailure)
        {
            return;
        }

        // This is reached only on a successful upload with no IO failure.
        Debug.Log("New leaderboard ranking is: " + pCallback.m_nGlobalRankNew, this);
    }

    protected override void Start()
    {
        base.Start();

        if (SteamManager.Initialised)
        {
            // Keeping the call results in fields binds Steam responses to the two handlers above.
            m_leaderboardFindResult = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFound);
            m_leaderboardScoresUploaded = CallResult<LeaderboardScoreUploaded_t>.Create(OnLeaderboardScoresUploaded);
        }
    }
}
