using System.Collections;
using UnityEngine;
using Fentera.Data;
using Fentera.Platform;


/// <summary>
/// Initializes overall game state.
/// </summary>
public class GameState_Start : GameState
{
    /// <summary>
    /// Set only on the path into the intro; OnExit reads it so the intro keeps the menus that are
    /// already pushed.
    /// </summary>
    private bool m_isIntro;

    //-----------------------------------------
    // GameState methods
    protected override void OnEnter()
    {
        StartCoroutine(Startup());
    }

    protected override void OnExit()
    {
        // Pop all menus if entering the game normally
        if (!m_isIntro)
        {
            MenuManager.Instance.PopAll(MenuManager.StackPriority.Primary);
        }
    }

    private IEnumerator Startup()
    {
        // Wait for async IO to complete
        IPlatform platform = PlatformLocator.GetCurrentPlatform();
        // Profile and save data are read below, so this polls once per frame until the platform
        // reports no async IO in progress.
        while (platform.PerformingAsyncIO)
        {
            yield return null;
        }
        ChallengeManager.Instance.PopulateChallengeSets();
        ProfileManager profileManager = ProfileManager.Instance;
        bool reset = profileManager.CheckForUpdate();
        // A failure here is only logged, so startup still goes on to pick a screen.
        try
        {
            EquipmentStats.Instance.LoadGlobalData(profileManager.Profile.EquipmentData);
        }
        catch (System.Exception)
        {
            Debug.LogError("Error loading Equipment Stats from Global Data");
        }
        // Read before LoadProgress. Null means there is no saved run, which sends startup down the
        // later branches.
        SaveData saveData = profileManager.Profile.SaveData;

        // Placed here, this will clean up any state that may still be active (on error perhaps)
        Player.Instance.ClearInventory();
        // ClearInventory runs before Init so items left over from an earlier state are not carried
        // into the new session.
        Player.Instance.Init();

        // Show the correct caravan state while in start-up while not in game play or map selection.
        if (Fentera.EnvironmentalStates.CaravanEnvironmentStateManager.Instance != null)
        {
            Fentera.EnvironmentalStates.CaravanEnvironmentStateManager.SetPendingState((Fentera.EnvironmentalStates.EnvironmentStateCaravanType)profileManager.Profile.CaravanEnvironmentState);
            Fentera.EnvironmentalStates.CaravanEnvironmentStateManager.Instance.Show();
        }

        Analytics.Reset();

        // Wait a frame for cards/watermarks to initialize
        yield return null;

        // Ensure shards are loaded
        ShardManager.Instance.LoadShards();

        // Reset First
        GameState_Map.FirstChallengeRun = false;

        AddonManager addonManager = AddonManager.Instance;
        // The order of checks is saved run, then live Challenge, then first run, then pending
        // token activations, then attract. Every branch applies new addons before it changes
        // state.
        if (saveData != null)
        {
            // Load progress and show challenge map
            profileManager.LoadProgress(saveData);
            // Apply new addons to the first actor, if any 
            addonManager.ApplyNewAddons();

            // Copied over from GameState_Profile.OnEnter
            // Analytics - Record results of previous challenge
            Analytics.PostChallengeContinue();
            // Wait a frame for cards/watermarks to initialize
            yield return null;
            Game.Instance.SetActiveGameState<GameState_Map>();
        }
        // Do not check to see if game is over so we can show challenge map when needed.
        else if (Challenge.Instance != null)
        {
            // Apply new addons to the first actor, if any 
            addonManager.ApplyNewAddons();
            Game.Instance.SetActiveGameState<GameState_ChallengeMap>();
        }
            // Show Adventure Path
        else
        {
            // Apply new addons to the first actor, if any 
            addonManager.ApplyNewAddons();
            if (IsFirstRun(ProfileManager.Instance.Profile))
            {
                m_isIntro = true;
                Game.Instance.SetActiveGameState<GameState_Intro>();
            }
            else if (TokenManager.Instance.AnyPendingActivations)
            {
                Game.Instance.SetActiveGameState<GameState_TokenUnlock>();
            }
            else
            {
                Game.Instance.SetActiveGameState<GameState_Attract>();
            }
        }
    }

    /// <summary>
    /// True only when the profile has no challenge data and a first campaign card exists. With no
    /// card it logs and returns false, so the intro is never chosen without a first challenge. A
    /// null profile throws.
    /// </summary>
    public static bool IsFirstRun(ProfileData a_saveData)
    {
        if (a_saveData.ChallengeData.Count == 0)
        {
            ChallengeCard card = ChallengeManager.Instance.FirstCampaignChallengeCard;
            if (card == null)
            {
                Debug.LogError("either ChallengeManager has no challenge tiers or the first challenge tier has no challenges in it.");
                return false;
            }
            return true;
        }
        return false;
    }
}
