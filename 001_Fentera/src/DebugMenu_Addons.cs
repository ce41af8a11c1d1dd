/*
 * Lists every addon set as a debug menu entry. Selecting an entry toggles a free addon and saves
 * the profile. Addons not available on the current platform get an entry with no action.
 */
using System.Collections.Generic;
using UnityEngine;
using Fentera;

public static class DebugMenu_Addons
{
    private const string k_addonCategory = "Addons";

    [DynamicDebugMethodSupplier(k_addonCategory)]
    public static List<DynamicDebugMethod> GetAddons()
    {
        if (ProfileManager.Instance == null || ProfileManager.Instance.Profile == null)
        {
            // This returns null rather than an empty list when no profile is loaded.
            return null;
        }

        List<DynamicDebugMethod> methods = new List<DynamicDebugMethod>();

        IEnumerable<AddonSet> addons = AssetManager.Instance.AddonSets.Assets;
        foreach (var addon in addons)
        {
            string description = addon.AssetId + "(" + addon.AddonSetType.ToString() + ") - " + (!addon.IsUnlocked ? "Locked" : "Unlocked");
            if (addon.IsAvailableOnPlatform)
            {
            	// The foreach variable is a fresh variable on each pass, so every lambda refers to
            	// its own addon.
            	methods.Add(new DynamicDebugMethod(() => OnAddonSelected(addon), addon.AssetId, "Toggle Addon " + description));
            }
			else
			{
            	methods.Add(new DynamicDebugMethod(null, addon.AssetId, " -- NOT AVAILABLE ON THIS PLATFORM -- "));
			}
        }
        return methods;
    }

    private static void OnAddonSelected(AddonSet a_addon)
    {

        // Only Free addons are toggled and saved. Selecting any other type does nothing.
        if (a_addon.AddonSetType == AddonSet.AddonType.Free)
        {
            if (a_addon.IsUnlocked)
            {
                AddonManager.Instance.DeactivateFreeAddon(a_addon);
            }
            else
            {
                AddonManager.Instance.ActivateFreeAddon(a_addon);
            }

            // save the profile...
            ProfileManager.Instance.SaveAsync(true);
        }
    }

}
