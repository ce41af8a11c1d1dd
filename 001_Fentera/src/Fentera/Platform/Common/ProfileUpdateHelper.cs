using Fentera.Data;
using UnityEngine;

namespace Fentera.Platform.Common
{
    /// <summary>
    /// Brings the loaded profile up to the game's current data version. A run in progress is
    /// saved in the data layout of the version that wrote it, so it cannot be continued after the
    /// version changes and is dropped; everything else in the profile is kept.
    /// </summary>
    public static class ProfileUpdateHelper
    {
        /// <summary>
        /// Updates ProfileManager's current profile if it was written by an older data version, or
        /// always when a_force is set. Returns true if the profile was changed.
        /// </summary>
        public static bool Process(bool a_force)
        {
            ProfileManager profileManager = ProfileManager.Instance;
            ProfileData profile = profileManager != null ? profileManager.Profile : null;
            if (profile == null)
            {
                return false;
            }

            // A profile that was never saved carries only its creation version.
            int profileVersion = Mathf.Max(profile.CreationDataVersion, profile.LastSaveDataVersion);
            if (!a_force && profileVersion >= ProfileUtils.CurrentDataVersion)
            {
                return false;
            }

            Debug.LogFormat("Updating profile from data version {0} to {1}", profileVersion, ProfileUtils.CurrentDataVersion);

            if (profile.SaveData != null)
            {
                Debug.LogWarning("Discarding the run in progress saved with data version " + profileVersion);
                profile.SaveData = null;
            }

            profile.LastSaveDataVersion = ProfileUtils.CurrentDataVersion;
            return true;
        }
    }
}
