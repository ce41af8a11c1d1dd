using Fentera.Data;
using Fentera.Platform.Models;
using Fentera.Settings.Models;

namespace Fentera.Platform
{
    /// <summary>
    /// Reports the end of a sign in or sign out.
    /// </summary>
    public delegate void PlatformUserDelegate(bool a_successful, string a_message);

    /// <summary>
    /// Reports the end of a profile load, save or delete, with the ProfileCollection concerned.
    /// </summary>
    public delegate void PlatformProfileDelegate(bool a_successful, string a_message, ProfileCollectionData a_data);

    /// <summary>
    /// Reports that the application gained or lost focus.
    /// </summary>
    public delegate void PlatformFocusDelegate(bool a_hasFocus);

    /// <summary>
    /// The services of the platform the game runs on: user, profile storage, presence,
    /// additional content, achievements, stats and language.
    /// </summary>
    public interface IPlatform
    {
        /// <summary>
        /// On SignIn
        /// </summary>
        event PlatformUserDelegate OnSignIn;

        /// <summary>
        /// On SignOut
        /// </summary>
        event PlatformUserDelegate OnSignOut;

        /// <summary>
        /// On ProfileDeleted
        /// </summary>
        event PlatformProfileDelegate OnProfileDeleted;

        /// <summary>
        /// On ProfileLoaded
        /// </summary>
        event PlatformProfileDelegate OnProfileLoaded;

        /// <summary>
        /// On ProfileSaved
        /// </summary>
        event PlatformProfileDelegate OnProfileSaved;

        /// <summary>
        /// On ApplicationFocusChanged
        /// </summary>
        event PlatformFocusDelegate OnApplicationFocusChanged;

        /// <summary>
        /// True if the platform has been initialized and is ready to be used.
        /// </summary>
        bool PlatformInitialized { get; }

        /// <summary>
        /// True if the platform is performing any IO.
        /// </summary>
        bool PerformingAsyncIO { get; }

        /// <summary>
        /// Signs the user in.
        /// </summary>
        void SignIn();

        /// <summary>
        /// Signs the user out.
        /// </summary>
        void SignOut();

        /// <summary>
        /// Begin loading the current PlayerProfile
        /// </summary>
        void LoadProfileAsync();

        /// <summary>
        /// Begin saving the provided PlayerProfile
        /// </summary>
        void SaveProfileAsync(ProfileCollectionData data);

        /// <summary>
        /// Begin deleting the current PlayerProfile
        /// </summary>
        void DeleteProfileAsync(bool useNativeDialogIfPossible);

        /// <summary>
        /// Sets a PlatformPresence, locally and on the platform
        /// </summary>
        void SetCurrentPresence(PlatformPresence presence);

        /// <summary>
        /// Removes the current PlatformPresence, locally and on the platform
        /// </summary>
        void RemoveCurrentPresence();

        /// <summary>
        /// Is the AdditionalContent available?
        /// </summary>
        bool IsAdditionalContentAvailable(PlatformAdditionalContent additionalContent);

        /// <summary>
        /// Unlock an achievement.
        /// </summary>
        void UnlockAchievement(Achievement achievement);

        /// <summary>
        /// Advance an achievement.
        /// </summary>
        void SetAchievementProgress(Achievement achievement, int percent);

        /// <summary>
        /// Set an integer stat.
        /// </summary>
        void SetStatisticInt(string name, int value);

        /// <summary>
        /// The current language.
        /// </summary>
        TextLanguage GetTextLanguage();
    }
}
