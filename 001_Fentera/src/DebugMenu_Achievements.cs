/*
 * Adds debug menu entries for achievements. There is one static command that resets all
 * achievements, and a supplier that builds one toggle entry per achievement. Each entry's label
 * and description show that achievement's state when the list was built. Selecting an entry calls
 * OnAchievementSelected, which flips the state.
 */
using System.Collections.Generic;
using UnityEngine;
using Fentera;

public class DebugMenu_Achievements : MonoBehaviour
{
    private const string k_category = "Achievements";

    [Debug("Reset", "Reset All Achievements")]
    [DebugCategory(k_category)]
    private static void ResetAllAchievements()
    {
        AchievementManager achievementManager = AchievementManager.Instance;
        if (achievementManager != null)
        {
            achievementManager.ResetAchievements();
        }
    }

    [DynamicDebugMethodSupplier(k_category)]
    public static List<DynamicDebugMethod> GetAchievements()
    {
        List<DynamicDebugMethod> methods = new List<DynamicDebugMethod>();

        AchievementManager achievementManager = AchievementManager.Instance;
        // With no manager or no achievement array, an empty list is returned rather than null.
        if (achievementManager == null)
        {
            return methods;
        }

        Achievement[] achievements = achievementManager.Achievements;
        if (achievements == null)
        {
            return methods;
        }

        for (int i = 0; i < achievements.Length; i++)
        {
            // This local is declared inside the loop, so each lambda captures its own achievement
            // instead of the last one.
            Achievement achievement = achievements[i];
            if (achievement == null)
            {
                continue;
            }
            bool isUnlocked = achievement.IsUnlocked;
            // The label names the action, which is the opposite of the current state.
            string label = !isUnlocked ? "Unlock" : "Lock";
            string description = string.Format("{0} is currently {1}", achievement.Name, !isUnlocked ? "Locked" : "Unlocked");
			methods.Add(new DynamicDebugMethod(() => OnAchievementSelected(achievement), label, description));
        }

        return methods;
    }

    private static void OnAchievementSelected(Achievement a_achievement)
    {
        // Locking sets the flag directly. Unlocking goes through the manager instead, and does
        // nothing if no manager exists.
        if (a_achievement.IsUnlocked)
        {
            a_achievement.IsUnlocked = false;
        }
        else
        {
            AchievementManager achievementManager = AchievementManager.Instance;
            if (achievementManager != null)
            {
                achievementManager.UnlockAchievement(a_achievement);
            }
        }
    }
}
