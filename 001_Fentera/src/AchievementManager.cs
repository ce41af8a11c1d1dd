using Fentera.Platform;
using UnityEngine;

/// <summary>
/// Unlocks the game's achievements and reports them to the platform. The achievements themselves
/// are made by the AchievementLoader. Once disabled (a run with mods), nothing more is unlocked.
/// </summary>
public class AchievementManager : MonoBehaviour, IGlobalSingleton
{
    [SerializeField]
    private AchievementLoader m_loader;

    private bool m_achievementsDisabled;

    /// <summary>
    /// Instance control
    /// </summary>
    public static AchievementManager Instance { get; private set; }

    /// <summary>
    /// True if the manager has an instance
    /// </summary>
    public bool HasInstance { get { return Instance != null; } }

    /// <summary>
    /// Null until the loader has made them.
    /// </summary>
    public Achievement[] Achievements
    {
        get { return m_loader != null ? m_loader.Achievements : null; }
    }

    private void Awake()
    {
        Instance = this;
        if (m_loader == null)
        {
            m_loader = GetComponent<AchievementLoader>();
        }
        AchievementLoader.OnAchievementsLoaded += OnAchievementsLoaded;
    }

    private void OnDestroy()
    {
        AchievementLoader.OnAchievementsLoaded -= OnAchievementsLoaded;
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Achievements unlocked while the platform could not be told are reported once they load.
    /// </summary>
    private void OnAchievementsLoaded()
    {
        if (!m_achievementsDisabled && m_loader != null)
        {
            m_loader.InitialCheckCompletion();
        }
    }

    /// <summary>
    /// Stops any further unlocks for the rest of the session.
    /// </summary>
    public void DisableAchievements()
    {
        m_achievementsDisabled = true;
    }

    /// <summary>
    /// Unlocks a_achievement and tells the platform; an unlocked one, or any while disabled, is
    /// left as it is.
    /// </summary>
    public void UnlockAchievement(Achievement a_achievement)
    {
        if (a_achievement == null || m_achievementsDisabled || a_achievement.IsUnlocked)
        {
            return;
        }

        a_achievement.IsUnlocked = true;

        IPlatform platform = PlatformLocator.GetCurrentPlatform();
        if (platform != null)
        {
            platform.UnlockAchievement(a_achievement);
        }
    }

    /// <summary>
    /// Locks every achievement again.
    /// </summary>
    public void ResetAchievements()
    {
        if (m_loader != null && m_loader.Achievements != null)
        {
            m_loader.ResetAchievements();
        }
    }
}
