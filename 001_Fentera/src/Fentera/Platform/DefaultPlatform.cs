using System;
using System.Collections.Generic;
using System.IO;
using Fentera.Data;
using Fentera.Platform.Models;
using Fentera.Settings.Models;
using UnityEngine;

namespace Fentera.Platform
{
    /// <summary>
    /// The platform used when no store platform is present: the profile lives in a local file
    /// under the persistent data path, and no additional content is owned.
    /// </summary>
    public class DefaultPlatform : MonoBehaviour, IPlatform, IGlobalSingleton
    {
        /// <summary>
        /// On SignIn
        /// </summary>
        public event PlatformUserDelegate OnSignIn;

        /// <summary>
        /// On SignOut
        /// </summary>
        public event PlatformUserDelegate OnSignOut;

        /// <summary>
        /// On ProfileDeleted
        /// </summary>
        public event PlatformProfileDelegate OnProfileDeleted;

        /// <summary>
        /// On ProfileLoaded
        /// </summary>
        public event PlatformProfileDelegate OnProfileLoaded;

        /// <summary>
        /// On ProfileSaved
        /// </summary>
        public event PlatformProfileDelegate OnProfileSaved;

        /// <summary>
        /// On ApplicationFocusChanged
        /// </summary>
        public event PlatformFocusDelegate OnApplicationFocusChanged;

        private PlatformPresence m_currentPresence;
        private readonly Dictionary<string, int> m_statistics = new Dictionary<string, int>();
        private readonly Dictionary<Achievement, int> m_achievementProgress = new Dictionary<Achievement, int>();

        public static DefaultPlatform Instance { get; private set; }
        public bool HasInstance { get { return Instance != null; } }

        /// <summary>
        /// True if the platform has been initialized and is ready to be used.
        /// </summary>
        public bool PlatformInitialized { get; private set; }

        /// <summary>
        /// Loads, saves and deletes finish before they return, so no IO is ever left running.
        /// </summary>
        public bool PerformingAsyncIO { get; private set; }

        /// <summary>
        /// Signs the user in. The local user is always signed in, so this reports success
        /// immediately.
        /// </summary>
        public void SignIn()
        {
            if(OnSignIn != null)
            {
                OnSignIn(true, null);
            }
        }

        /// <summary>
        /// Signs the user out. This reports success immediately.
        /// </summary>
        public void SignOut()
        {
            if(OnSignOut != null)
            {
                OnSignOut(true, null);
            }
        }

        /// <summary>
        /// Begin loading the current PlayerProfile
        /// </summary>
        public void LoadProfileAsync()
        {
            ProfileCollectionData profile = null;
            try
            {
                string localPath = ProfileUtils.GetPlayerProfilePath(Game.Platform.None);
                if(!File.Exists(localPath))
                {
                    throw new IgnorableException("No PlayerProfile found");
                }

                byte[] profileData = File.ReadAllBytes(localPath);
                profile = ProfileUtils.ReadProfileCollectionData(profileData);
            }
            catch(Exception ex)
            {
                if(!(ex is IgnorableException))
                {
                    Debug.LogException(ex);
                }

                profile = null;
                if(OnProfileLoaded != null)
                {
                    OnProfileLoaded(false, ex.Message, null);
                }
            }

            if(profile != null && OnProfileLoaded != null)
            {
                OnProfileLoaded(true, null, profile);
            }
        }

        /// <summary>
        /// Begin saving the provided PlayerProfile
        /// </summary>
        public void SaveProfileAsync(ProfileCollectionData data)
        {
            Debug.LogFormat("Saving ProfileCollection. {0} Slots Total", data.Slots.Count);

            bool isSuccessful = false;
            string localProfilePath = ProfileUtils.GetPlayerProfilePath(Game.Platform.None);
            try
            {
                // Serialize to memory first, so a failure never leaves a half written file behind.
                MemoryStream ms = new MemoryStream();
                DataUtils.Serialize(ms, data);
                byte[] bytes = ms.ToArray();

                Directory.CreateDirectory(Path.GetDirectoryName(localProfilePath));
                using(var fs = new FileStream(localProfilePath, FileMode.Create))
                {
                    fs.Write(bytes, 0, bytes.Length);
                    fs.SetLength(fs.Position);
                }

                isSuccessful = true;
            }
            catch(Exception ex)
            {
                if(!(ex is IgnorableException))
                {
                    Debug.LogException(ex);
                }

                isSuccessful = false;
                if(OnProfileSaved != null)
                {
                    OnProfileSaved(false, ex.Message, null);
                }
            }

            if(isSuccessful && OnProfileSaved != null)
            {
                OnProfileSaved(true, null, data);
            }
        }

        /// <summary>
        /// Begin deleting the current PlayerProfile
        /// </summary>
        public void DeleteProfileAsync(bool useNativeDialogIfPossible)
        {
            string localProfilePath = ProfileUtils.GetPlayerProfilePath(Game.Platform.None);

            bool isSuccessful = false;
            try
            {
                if(File.Exists(localProfilePath))
                {
                    File.Delete(localProfilePath);
                }
                isSuccessful = true;
            }
            catch(Exception ex)
            {
                if(!(ex is IgnorableException))
                {
                    Debug.LogException(ex);
                }

                isSuccessful = false;
                if(OnProfileDeleted != null)
                {
                    OnProfileDeleted(false, ex.Message, null);
                }
            }

            if(isSuccessful && OnProfileDeleted != null)
            {
                OnProfileDeleted(true, null, null);
            }
        }

        /// <summary>
        /// Sets a PlatformPresence. There is no platform to show it, so it is only kept locally.
        /// </summary>
        public void SetCurrentPresence(PlatformPresence presence)
        {
            m_currentPresence = presence;
        }

        /// <summary>
        /// Removes the current PlatformPresence.
        /// </summary>
        public void RemoveCurrentPresence()
        {
            m_currentPresence = null;
        }

        /// <summary>
        /// Without a store nothing can be owned, so additional content is never available.
        /// </summary>
        public bool IsAdditionalContentAvailable(PlatformAdditionalContent additionalContent)
        {
            return false;
        }

        /// <summary>
        /// Unlock an achievement.
        /// </summary>
        public void UnlockAchievement(Achievement achievement)
        {
            SetAchievementProgress(achievement, 100);
        }

        /// <summary>
        /// Advance an achievement. Progress only goes up; reaching 100 unlocks it.
        /// </summary>
        public void SetAchievementProgress(Achievement achievement, int percent)
        {
            int current;
            m_achievementProgress.TryGetValue(achievement, out current);
            percent = Mathf.Clamp(percent, 0, 100);
            if(percent <= current)
            {
                return;
            }

            m_achievementProgress[achievement] = percent;
            if(percent >= 100)
            {
                Debug.Log("Achievement unlocked: " + achievement);
            }
        }

        /// <summary>
        /// Set an integer stat.
        /// </summary>
        public void SetStatisticInt(string name, int value)
        {
            m_statistics[name] = value;
        }

        /// <summary>
        /// The current language, taken from the system language.
        /// </summary>
        public TextLanguage GetTextLanguage()
        {
            return LanguageManager.SystemLanguageToTextLanguage(Application.systemLanguage);
        }

        #region Unity Lifecycle
        /// <summary>
        /// Awake
        /// </summary>
        private void Awake()
        {
            Instance = this;
            PlatformInitialized = true;
        }

        /// <summary>
        /// OnDestroy
        /// </summary>
        private void OnDestroy()
        {
            if(Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// OnApplicationFocus
        /// </summary>
        private void OnApplicationFocus(bool hasFocus)
        {
            if(OnApplicationFocusChanged != null)
            {
                OnApplicationFocusChanged(hasFocus);
            }
        }
        #endregion
    }
}
