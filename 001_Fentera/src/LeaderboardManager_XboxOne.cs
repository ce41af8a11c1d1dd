/*
 * Xbox One leaderboard manager with no overrides, so ReportScore stays the base no-op.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LeaderboardManager_XboxOne : LeaderboardManager
{
}
