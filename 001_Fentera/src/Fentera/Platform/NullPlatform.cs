/*
 * Stands in for a platform when none exists, so callers can use IPlatform without null checks.
 * Each sign-in and profile operation raises its own event straight away, inside the call, with
 * success false and the same message. The profile events always pass null as their third argument.
 * Presence, achievement and statistic calls do nothing, and the queries answer with fixed values.
 * A subscriber attached after the call never sees the result.
 */
using Fentera.Data;
using Fentera.Platform.Models;
using Fentera.Settings.Models;

namespace Fentera.Platform
{
    /// <summary>
    /// The fallback used when no platform has been created: it stores nothing, so loads find no
    /// profile, saves and deletes fail, and no content, achievement or stat reaches a platform.
    /// </summary>
    public class NullPlatform : IPlatform
    {
        private const string k_noPlatformMessage = "No platform available";

        public event PlatformUserDelegate OnSignIn;
        public event PlatformUserDelegate OnSignOut;
        public event PlatformProfileDelegate OnProfileDeleted;
        public event PlatformProfileDelegate OnProfileLoaded;
        public event PlatformProfileDelegate OnProfileSaved;
        public event PlatformFocusDelegate OnApplicationFocusChanged;

        /// <summary>
        /// Constant false, so callers that wait for initialization never proceed to platform
        /// features.
        /// </summary>
        public bool PlatformInitialized { get { return false; } }

        /// <summary>
        /// Constant false, because no load, save or delete ever runs in the background here.
        /// </summary>
        public bool PerformingAsyncIO { get { return false; } }

        public void SignIn()
        {
            if(OnSignIn != null)
            {
                OnSignIn(false, k_noPlatformMessage);
            }
        }

        public void SignOut()
        {
            if(OnSignOut != null)
            {
                OnSignOut(false, k_noPlatformMessage);
            }
        }

        /// <summary>
        /// The loaded event fires before this method returns, unlike a real asynchronous load, so
        /// handlers run inside the caller's own call.
        /// </summary>
        public void LoadProfileAsync()
        {
            if(OnProfileLoaded != null)
            {
                OnProfileLoaded(false, k_noPlatformMessage, null);
            }
        }

        /// <summary>
        /// The data passed in is never read or kept, so a following load still finds nothing.
        /// </summary>
        public void SaveProfileAsync(ProfileCollectionData data)
        {
            if(OnProfileSaved != null)
            {
                OnProfileSaved(false, k_noPlatformMessage, null);
            }
        }

        public void DeleteProfileAsync(bool useNativeDialogIfPossible)
        {
            if(OnProfileDeleted != null)
            {
                OnProfileDeleted(false, k_noPlatformMessage, null);
            }
        }

        public void SetCurrentPresence(PlatformPresence presence)
        {
        }

        public void RemoveCurrentPresence()
        {
        }

        public bool IsAdditionalContentAvailable(PlatformAdditionalContent additionalContent)
        {
            return false;
        }

        public void UnlockAchievement(Achievement achievement)
        {
        }

        public void SetAchievementProgress(Achievement achievement, int percent)
        {
        }

        public void SetStatisticInt(string name, int value)
        {
        }

        /// <summary>
        /// Constant English regardless of any system setting.
        /// </summary>
        public TextLanguage GetTextLanguage()
        {
            return TextLanguage.English;
        }
    }
}
