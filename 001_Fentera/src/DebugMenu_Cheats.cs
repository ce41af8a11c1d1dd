using Fentera;

/// <summary>
/// Cheat switches that the debug menu lists under the "Cheats" category; the game reads them where
/// a rule can be bent.
/// </summary>
public static class DebugMenu_Cheats
{
    private const string k_category = "Cheats";

    [Fentera.Debug("Ignore Unseen", "Every card counts as seen")]
    [Fentera.DebugCategory(k_category)]
    public static bool IgnoreUnseen { get; set; }

    [Fentera.Debug("Quick Adventure", "Every level of an adventure leads to its end encounter")]
    [Fentera.DebugCategory(k_category)]
    public static bool QuickAdventure { get; set; }

    [Fentera.Debug("Skip Spices", "Spices complete without running their tasks")]
    [Fentera.DebugCategory(k_category)]
    public static bool SkipSpices { get; set; }

    [Fentera.Debug("Free Roam", "Any map slot with cards can be moved to")]
    [Fentera.DebugCategory(k_category)]
    public static bool FreeRoam { get; set; }

    [Fentera.Debug("Encounter Exit Option", "Adds an option that leaves the encounter to every page")]
    [Fentera.DebugCategory(k_category)]
    public static bool EncounterExitOption { get; set; }

    /// <summary>
    /// Zero leaves the roll random; 1 to 100 replaces every D100 roll.
    /// </summary>
    [Fentera.Debug("D100", "0 = Random, 1-100 = Fixed roll")]
    [Fentera.DebugCategory(k_category)]
    [Fentera.DebugRange(0, 100, 1)]
    public static int D100 { get; set; }

    [Fentera.Debug("Skip Kallas Caravan Out Camera", "The caravan-out camera of the Kallas boss battle does not wait")]
    [Fentera.DebugCategory(k_category)]
    public static bool SkipKallasCaravanOutCamera { get; set; }

    [Fentera.Debug("Infinite Combat Intro", "The combat intro replays without ever loading the level")]
    [Fentera.DebugCategory(k_category)]
    public static bool InfiniteCombatIntro { get; set; }
}
