/*
 * Implements the platform interface on top of Steamworks. Sign-in and sign-out succeed at once,
 * the player profile is read from and written to both Steam cloud storage and a local file, and
 * DLC and achievements go through the Steam APIs. The profile methods run synchronously and report
 * their outcome only through the matching events, each raised at most once per call. Awake
 * publishes the instance, and the Start coroutine waits for the Steam manager to finish
 * initialising before syncing subscribed workshop mods into a local bundle folder, keeping the mod
 * manager's waiting flag raised until the sync is done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Fentera.Data;
using Fentera.Platform.Models;
using Fentera.Settings.Models;
using Steamworks;
using UnityEngine;

namespace Fentera.Platform
{
    public class SteamPlatform : MonoBehaviour, IPlatform, IGlobalSingleton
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

        /// <summary>
        /// True if the platform has been initialized and is ready to be used.
        /// </summary>
        public bool PlatformInitialized { get; private set; }

        /// <summary>
        /// True if the platform is performing any IO. Defaults to false.
        /// </summary>
        public bool PerformingAsyncIO { get; private set; }

        /// <summary>
        /// Signs the user in. On Steam this reports success immediately.
        /// </summary>
        public void SignIn()
        {
            // Success is reported with no user data; the second argument is always null.
            if(OnSignIn != null)
            {
                OnSignIn(true, null);
            }
        }

        /// <summary>
        /// Signs the user out. On Steam this reports success immediately.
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
            // Profile stays null until a read succeeds, and the final check uses that to tell
            // success from failure so only one load event is raised.
            ProfileCollectionData profile = null;
            try
            {
                byte[] profileData;
                string path = ProfileUtils.GetPlayerProfilePath(Game.Platform.Steam);
                // The Steam cloud copy takes priority; the local file written by SaveProfileAsync
                // is only read when the cloud has no file at that path.
                if(!SteamRemoteStorage.FileExists(path))
                {
                    // Load profile from local data.
                    string localPath = ProfileUtils.GetPlayerProfilePath(Game.Platform.None);
                    if(!File.Exists(localPath))
                    {
                        // A missing profile is expected on a first run, so it is thrown as an
                        // IgnorableException, which still reports a failed load but is not logged.
                        throw new IgnorableException("No PlayerProfile found");
                    }
                    else
                    {
                        profileData = ProfileUtils.LoadFromPath(localPath);
                    }
                }
                else
                {
                    // The buffer is sized from the cloud-reported file size, so the whole file is
                    // read in one call.
                    int profileSize = SteamRemoteStorage.GetFileSize(path);
                    profileData = new byte[profileSize];
                    SteamRemoteStorage.FileRead(path, profileData, profileSize);
                }
                profile = ProfileUtils.ReadProfileCollectionData(profileData);
            }
            catch(Exception ex)
            {
                if(!(ex is IgnorableException))
                {
                    Debug.LogException(ex);
                }

                // Keeps profile null so the success event below cannot fire after a failure event.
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
            // Data must be non-null, because its slot count is read before the try block.
            Debug.LogFormat("Saving ProfileCollection. {0} Slots Total", data.Slots.Count);

            bool isSuccessful = false;
            string localProfilePath = ProfileUtils.GetPlayerProfilePath(Game.Platform.None);
            string platformProfilePath = ProfileUtils.GetPlayerProfilePath(Game.Platform.Steam);
            // Writes happen in order, cloud first and then the local copy, so an exception in the
            // cloud write leaves the local file untouched and raises a single failed save event.
            try
            {
                // save the profile to the steam cloud
                MemoryStream ms = new MemoryStream();
                DataUtils.Serialize(ms, data);
                var bytes = ms.ToArray();
                SteamRemoteStorage.FileWrite(platformProfilePath, bytes, bytes.Length);

                // write a local master copy
                using(var fs = new FileStream(localProfilePath, FileMode.Create))
                {
                    DataUtils.Serialize(fs, data);
                    // Trims the file to exactly the bytes just serialized.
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

            // isSuccessful is set only after both writes complete, and the success event carries
            // the same data object that was passed in.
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
            string platformProfilePath = ProfileUtils.GetPlayerProfilePath(Game.Platform.Steam);

            bool isSuccessful = false;
            // Each copy is deleted only if it exists, so a delete with neither copy present still
            // succeeds and raises a success event with null data.
            try
            {
                // Delete remote copy
                if(SteamRemoteStorage.FileExists(platformProfilePath))
                {
                    SteamRemoteStorage.FileDelete(platformProfilePath);
                }

                // Delete local copy.
                if(System.IO.File.Exists(localProfilePath))
                {
                    System.IO.File.Delete(localProfilePath);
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
        /// Sets a PlatformPresence, locally and on the platform
        /// </summary>
        public void SetCurrentPresence(PlatformPresence presence)
        {
        }
        
        /// <summary>
        /// Removes the current PlatformPresence, locally and on the platform
        /// </summary>
        public void RemoveCurrentPresence()
        {
        }

        /// <summary>
        /// Is the AdditionalContent available?
        /// </summary>
        public bool IsAdditionalContentAvailable(PlatformAdditionalContent additionalContent)
        {
            // Without an initialised Steam API every DLC reports as unavailable; the int app ID is
            // reinterpreted as an unsigned Steam app ID.
            if(SteamManager.Initialised)
            {
                var dlcAppID = new AppId_t((uint)additionalContent.SteamDLCAppID);
                return SteamApps.BIsDlcInstalled(dlcAppID);
            }
            return false;
        }

        /// <summary>
        /// Unlock an achievement.
        /// </summary>
        public void UnlockAchievement(Achievement achievement)
        {
            // Unlocking is expressed as full progress, so it passes through the same Steam-ready
            // check.
            SetAchievementProgress(achievement, 100);
        }

        /// <summary>
        /// Advance an achievement.
        /// </summary>
        public void SetAchievementProgress(Achievement achievement, int percent)
        {
            // Progress below 100 is ignored, so only a full unlock reaches Steam, and StoreStats
            // then commits the change.
            if(percent >= 100 && SteamManager.Initialised)
            {
                SteamUserStats.SetAchievement(achievement.SteamId);
                SteamUserStats.StoreStats();
            }
        }

        /// <summary>
        /// Set an integer stat.
        /// </summary>
        public void SetStatisticInt(string name, int value)
        {
        }

        /// <summary>
        /// The current language.
        /// </summary>
        public TextLanguage GetTextLanguage()
        {
            // Maps the language Steam reports for the game, with unknown codes falling back to
            // English.
            return SteamPlatformLanguage.GetTextLanguage(SteamApps.GetCurrentGameLanguage());
        }

        /// <summary>
        /// Activate downloaded mods
        /// </summary>
        private void InstallMods()
        {
            // Collects the names of mods found installed in this pass; the cleanup at the end
            // deletes every local mod folder not in this list.
            List<string> enabledMods = new List<string>();
            string assetBundlePath = AssetBundleManager.Instance.BaseDownloadingURL;
            // The count is fetched first to size the array, then replaced by the number of entries
            // actually filled in.
            uint numItems = SteamUGC.GetNumSubscribedItems();
            if(numItems > 0)
            {
                PublishedFileId_t[] workshopFiles = new PublishedFileId_t[numItems];
                numItems = SteamUGC.GetSubscribedItems(workshopFiles, numItems);
                for(uint i = 0; i < numItems; ++i)
                {
                    PublishedFileId_t workshopItem = workshopFiles[i];
                    EItemState state = (EItemState)SteamUGC.GetItemState(workshopItem);
                    ulong sizeOnDisk;
                    string folderPath;
                    uint timestamp;
                    // Only items Steam reports as installed and whose install info can be read are
                    // handled; the folder path is read into a 1024-character buffer.
                    if((state & EItemState.k_EItemStateInstalled) != 0 && SteamUGC.GetItemInstallInfo(workshopItem, out sizeOnDisk, out folderPath, 1024, out timestamp))
                    {
                        string modPath = folderPath + "/name.txt";
                        if(File.Exists(modPath))
                        {
                            // The local folder name comes from the item's name.txt, lowercased, so
                            // the same mod always maps to the same folder under the bundle path.
                            string modName = File.ReadAllText(modPath).ToLower();
                            string modFolder = assetBundlePath + "mod/" + modName;         // The bundles folder for this mod
                            if(!Directory.Exists(modFolder))
                            {
                                Directory.CreateDirectory(modFolder);
                            }

                            uint localTimestamp = 0;
                            string localTimestampPath = modFolder + "/timestamp.txt";
                            if(File.Exists(localTimestampPath))
                            {
                                // A missing or unparseable timestamp leaves the local value at 0,
                                // so any positive workshop timestamp triggers a copy.
                                uint.TryParse(File.ReadAllText(localTimestampPath), out localTimestamp);
                            }

                            // the workshop item was updated after the local copy
                            if(timestamp > localTimestamp)
                            {
                                // remove the old copies
                                var oldFiles = Directory.GetFiles(modFolder);
                                // Reached only when the workshop copy is newer. With a local
                                // timestamp of 100 and a workshop timestamp of 150, the folder's
                                // top-level files are deleted, 150 is written, and the workshop
                                // files are copied in. Equal timestamps skip all of this.
                                foreach(string oldFile in oldFiles)
                                {
                                    File.Delete(oldFile);
                                }

                                // write the new timestamp
                                File.WriteAllText(localTimestampPath, timestamp.ToString());

                                // copy the new files
                                var files = Directory.GetFiles(folderPath);
                                foreach(string file in files)
                                {
                                    // Copies overwrite any existing file of the same name.
                                    File.Copy(file, modFolder + "/" + Path.GetFileName(file), true);
                                }
                            }

                            // on to sync with the local mod folder
                            enabledMods.Add(modName);
                        }
                    }
                }
            }

            // ensure that there are no stale mods
            string modPathRoot = assetBundlePath + "mod";
            // Any mod folder whose name was not recorded above, such as one from an item no longer
            // installed, has its files deleted and is then removed.
            if(Directory.Exists(modPathRoot))
            {
                var directories = Directory.GetDirectories(modPathRoot);
                foreach(var dir in directories)
                {
                    string modName = Path.GetFileName(dir);
                    if(enabledMods.Contains(modName))
                    {
                        continue;
                    }

                    var nestedFiles = Directory.GetFiles(dir);
                    foreach(var oldFile in nestedFiles)
                    {
                        File.Delete(oldFile);
                    }

                    Directory.Delete(dir);
                }
            }
        }

        /// <summary>
        /// Set in Awake and cleared in OnDestroy; PlatformLocator checks it first when choosing a
        /// platform.
        /// </summary>
        public static SteamPlatform Instance { get; private set; }
        public bool HasInstance { get { return Instance != null; } }

        #region Unity Lifecycle
        /// <summary>
        /// Awake
        /// </summary>
        private void Awake()
        {
            Instance = this;
            // The platform is marked ready as soon as the component wakes, which may be before the
            // Steam API itself is initialised.
            PlatformInitialized = true;
        }

        /// <summary>
        /// OnDestroy
        /// </summary>
        private void OnDestroy()
        {
            Instance = null;
        }

        /// <summary>
        /// Start
        /// </summary>
        private IEnumerator Start()
        {
            // The flag stays true for every frame spent waiting for Steam and throughout the sync
            // itself.
            ModManager.WaitingForModsToInstall = true;
            
            // Polls once per frame until the Steam manager reports an initialised API, because
            // syncing calls Steam's workshop functions.
            while (!SteamManager.Initialised)
            {
                yield return null;
            }

            // on startup, verify that all the subscribed mods are downloaded and up to date
            InstallMods();

            ModManager.WaitingForModsToInstall = false;
        }

        /// <summary>
        /// OnApplicationFocus
        /// </summary>
        private void OnApplicationFocus(bool hasFocus)
        {
            if(OnApplicationFocusChanged != null)
            {
                // Forwards Unity's focus change straight to subscribers.
                OnApplicationFocusChanged(hasFocus);
            }
        }
        #endregion
    }
}
