/*
 * Base leaderboard singleton. ReportScore does nothing here, and platform subclasses override it.
 * Instance is set in Awake and cleared in OnDestroy.
 */
using UnityEngine;

[System.Serializable]
public class LeaderboardMapping
{
    public LeaderboardType type;
    public string platformId;
}

public class LeaderboardManager : MonoBehaviour, IGlobalSingleton
{
    [SerializeField]
    protected System.Collections.Generic.List<LeaderboardMapping> m_mappings;

    private static LeaderboardManager m_instance = null;

    public virtual void ReportScore(LeaderboardType a_leaderboardType, int a_score)
    {
    }

    private void Awake()
    {
        m_instance = this;
    }

    private void OnDestroy()
    {
        m_instance = null;
    }

    protected virtual void Start()
    {
    }

    public static LeaderboardManager Instance
    {
        get { return m_instance; }
    }

    public bool HasInstance
    {
        get
        {
            // Uses UnityEngine.Object's bool conversion, which is false when the instance is null
            // or already destroyed.
            return m_instance;
        }
    }
}
