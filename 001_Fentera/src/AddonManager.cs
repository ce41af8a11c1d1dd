/*
 * Keeps one scene instance reachable through a static property, decides which addon sets may be
 * used, and pushes their addons into the loaded profile. GetAvailableAddons filters the registered
 * sets either by platform or by the full unlock check, and GetAvailableAddonsOfType flattens those
 * sets into addons of one type. ApplyNewAddons walks the unlocked sets and adds each addon the
 * profile lacks. The free-addon methods edit the activated free set ids on the profile collection,
 * which AddonSet.IsUnlocked reads for free sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Fentera.Annotations;

/// <summary>
/// This class is responsible for initialising addons once a profile has been chosen
/// </summary>
public class AddonManager : MonoBehaviour, IGlobalSingleton {

    private static AddonManager m_instance;

    public static AddonManager Instance
    {
        get { return m_instance; }
    }

    bool IGlobalSingleton.HasInstance
    {
        get { return m_instance != null; }
    }

    private void Awake()
    {
        // Whichever component wakes last becomes the instance; Instance stays null until some
        // Awake has run.
        m_instance = this;
    }

    private void OnDestroy()
    {
        m_instance = null;
    }

    /// <summary>
    /// Runs lazily, so sets are checked only when the caller enumerates the result.
    /// </summary>
    public static IEnumerable<AddonSet> GetAvailableAddons(bool a_ignoreLock)
    {
        IEnumerable<AddonSet> totalAddons = AddonSet.AllAddonSets;

        foreach (AddonSet set in totalAddons)
        {
            // A set on another platform falls through to IsUnlocked even when the lock is ignored:
            // in play mode that fails, but outside play mode IsUnlocked is true, so every set is
            // returned.
            if(a_ignoreLock && set.IsAvailableOnPlatform)
            {
                yield return set;
            }
            else if (set.IsUnlocked)
            {
                yield return set;
            }
        }
    }

    public static IEnumerable<T> GetAvailableAddonsOfType<T>(bool a_ignoreLock) where T : Addon
    {
        IEnumerable<AddonSet> totalAddons = GetAvailableAddons(a_ignoreLock);

        foreach (AddonSet set in totalAddons)
        {
            foreach (Addon addon in set.Addons)
            {
                // Sets with no addon of type T contribute nothing.
                if(addon is T)
                {
                    yield return (T)addon;
                }
            }
        }
    }

    /// <summary>
    /// Returns true if at least one addon reported a successful add, and false when no profile is
    /// loaded or nothing new was added.
    /// </summary>
    public bool ApplyNewAddons()
    {
        bool result = false;

        if (ProfileManager.Instance.IsProfileLoaded)
        {
            Fentera.Data.ProfileData profile = ProfileManager.Instance.Profile;

            IEnumerable<AddonSet> gameAddonSets = AssetManager.Instance.AddonSets.Assets;

            foreach (var addonSet in gameAddonSets)
            {
                if (addonSet.IsUnlocked)
                {
                    Debug.Log("[ADDON] " + addonSet.AssetId + " Available");
                    foreach (var addon in addonSet.Addons)
                    {
                        // HasBeenAdded keeps repeated calls from adding the same addon twice.
                        if (!addon.HasBeenAdded(profile))
                        {
                            Debug.Log("[ADDON] Adding " + addon.AssetId + " to current profile");
                            // An addon whose AddToProfile returns false is skipped and does not
                            // count towards the result.
                            if (addon.AddToProfile(profile))
                            { 
                                result = true;
                            }
                        }
                        else
                        {
                            Debug.Log("[ADDON] " + addon.AssetId + " already exists in profile");
                        }
                    }
                }
            }
        }
        else
        {
            Debug.Log("[ADDON] Unable to process addons, No profile loaded");
        }

        return result;
    }

    public bool ActivateFreeAddon([NotNull] AddonSet a_set)
    {
        if (ProfileManager.Instance != null && ProfileManager.Instance.ProfileCollection != null)
        {
            // The Contains check means this method adds an id at most once, so one Remove in
            // DeactivateFreeAddon clears it.
            if (!ProfileManager.Instance.ProfileCollection.ActivatedFreeAddons.Contains(a_set.Id))
            {
                Debug.Log("[ADDON] Activating Free Addon " + a_set.Id);
                ProfileManager.Instance.ProfileCollection.ActivatedFreeAddons.Add(a_set.Id);
                return true;
            }
        }

        return false;
    }

    public bool DeactivateFreeAddon([NotNull] AddonSet a_set)
    {
        if (ProfileManager.Instance != null && ProfileManager.Instance.ProfileCollection != null)
        {
            Debug.Log("[ADDON] Deactivating Free Addon " + a_set.Id);
            // Returns false when the id was not active, though the log line is still written.
            return ProfileManager.Instance.ProfileCollection.ActivatedFreeAddons.Remove(a_set.Id);
        }

        return false;
    }
}
