/*
 * Keeps player profiles in a fixed set of slots inside one collection. Each slot holds one
 * serialized ProfileData as bytes, plus a name, a challenge id and mod flags. Slot helpers create,
 * clear, clone, mark as modded and resize the collection in place. A null ProfileData marks a slot
 * as empty, and the counting and search helpers rely on that. Loading reads the collection from
 * Steam remote storage when the file exists there, otherwise from the local file, and saving
 * writes both copies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using Fentera.Data;

public static class ProfileUtils
{
    public static readonly string OldProfileName = "player";
    /// <summary>
    /// Base file name of the collection: "player_data.profile" in Steam or GOG storage, or the same
    /// name under persistentDataPath locally.
    /// </summary>
    public static readonly string PlayerProfileName = "player_data";
    /// <summary>
    /// Number of slots a new collection gets, and the count CheckCollectionSlotCount pads or trims
    /// to.
    /// </summary>
    public static readonly int MaxSlots = 4;
    
    /// <summary>
    /// Stamped on a profile when it is created and again on every write into a slot.
    /// </summary>
    internal const int CurrentDataVersion = 13;

    /// <summary>
    /// Generates a new ProfileCollection
    /// </summary>
    public static ProfileCollectionData NewProfileCollection()
    {
        ProfileCollectionData collectionData = new ProfileCollectionData();

        // Every slot starts with null ProfileData, so a fresh collection has 4 free slots with
        // SlotIndex 0 to 3.
        for (int i = 0; i < MaxSlots; i++)
        {
            SlotData slotData = new SlotData();
            slotData.LastSavedTime = DateTime.UtcNow;
            slotData.SlotIndex = i;

            collectionData.Slots.Add(slotData);
        }

        return collectionData;
    }

    /// <summary>
    /// Clears profile data in a specified slot and returns the new SlotData.
    /// </summary>
    public static SlotData ClearDataInSlot(ProfileCollectionData a_collection, int a_slot)
    {
        // Modifies the existing SlotData in place and returns that same object, keeping its
        // SlotIndex; an index outside the list throws.
        SlotData slotData = a_collection.Slots[a_slot];
        slotData.LastSavedTime = DateTime.UtcNow;

        slotData.SlotName = string.Empty;
        slotData.ProfileData = null;
        slotData.Mods.Clear();
        slotData.UsesMods = false;


        return slotData;
    }

    /// <summary>
    /// Clones profile data in a specified slot and returns the new SlotData.
    /// </summary>
    public static SlotData CloneDataInSlot(ProfileCollectionData a_collection, int a_slot)
    {
        SlotData cloneData = a_collection.Slots[a_slot];

        // Get the first empty profile slot
        int emptySlot = ProfileUtils.GetFirstEmptySlot(a_collection);

        // Get the reference to the empty slot we are going to populate with the
        // cloned values.
        SlotData slotData = a_collection.Slots[emptySlot];
        // The target slot keeps its own SlotIndex. The profile byte array is assigned by
        // reference, so both slots share it until one is rewritten, while Mods gets a new list
        // holding the same entries.
        slotData.SlotName = cloneData.SlotName;
        slotData.LastSavedTime = DateTime.UtcNow;

        // Copy the Profile from the Slot we are cloning
        slotData.ProfileData = cloneData.ProfileData;
        slotData.CurrentChallengeId = cloneData.CurrentChallengeId;

        slotData.Mods = new List<ModData>(cloneData.Mods);
        slotData.UsesMods = cloneData.UsesMods;

        return slotData;
    }

    /// <summary>
    /// Backs up the local profile file first, adding the local time to the second to the backup's
    /// extension. Only UsesMods and the save time change in the slot.
    /// </summary>
    public static SlotData ModDataInSlot(ProfileCollectionData a_collection, int a_slot)
    {
        // Create a .pre_mod backup so a user doesn't permanently lose their game
        ProfileManager.Instance.Backup(".pre_mod." + System.DateTime.Now.ToString("yyyy-dd-M--HH-mm-ss"));
        SlotData slotData = a_collection.Slots[a_slot];
        slotData.LastSavedTime = DateTime.UtcNow;
        slotData.UsesMods = true;

        return slotData;
    }

    public static void CheckCollectionSlotCount(ProfileCollectionData a_collection)
    {
        // Example: a collection read with 2 slots gives diff 2 and gains slots with SlotIndex 2
        // and 3. One read with 6 slots gives diff -2 and loses its last two slots, along with any
        // profile data in them.
        int diff = MaxSlots - a_collection.Slots.Count;

        if (diff > 0)
        {
            Debug.LogFormat("Adding {0} Slots to fit max of {1}", diff, MaxSlots);

            for (int i = 0; i < diff; ++i)
            {
                SlotData slotData = new SlotData();
                slotData.LastSavedTime = DateTime.UtcNow;
                slotData.SlotIndex = a_collection.Slots.Count;
                a_collection.Slots.Add(slotData);
            }
        }
        else if (diff < 0)
        {
            diff = Mathf.Abs(diff);
            Debug.LogFormat("Removing {0} Slots to fit max of {1}", diff, MaxSlots);
            a_collection.Slots.RemoveRange(a_collection.Slots.Count - diff, diff);
        }
    }

    /// <summary>
    /// Generates a new ProfileData
    /// </summary>
    public static ProfileData New()
    {
        Debug.Log("Creating new profile");
        ProfileData profile = new ProfileData();

        profile.CreationDataVersion = CurrentDataVersion;
        profile.CreationDateUTC = DateTime.UtcNow;
        // The build number is -1 when the BuildStampManager or its stamp is missing; saving and
        // backing up use the same fallback.
        int rev = BuildStampManager.Instance != null && BuildStampManager.Instance.Stamp != null ? BuildStampManager.Instance.Stamp.SvnRevision : -1;
        profile.CreationSVNBuild = rev;

        return profile;
    }

    /// <summary>
    /// Gets how many slots are being used in a profileCollection.
    /// </summary>
    public static int GetUsedSlotCount(ProfileCollectionData a_profileCollection)
    {
        int usedSlots = 0;
        for (int i = 0; i < a_profileCollection.Slots.Count; i++)
        {
            // Unlike GetNumFreeSlots, this has no null check, so a null collection throws here.
            if (a_profileCollection.Slots[i].ProfileData != null)
            {
              ++usedSlots;
            }
        }
        return usedSlots;
    }

    public static int GetNumFreeSlots(ProfileCollectionData a_profileCollection)
    {
        if (a_profileCollection == null)
        {
            // -1 signals a missing collection, which callers can tell apart from a collection with
            // no free slots.
            return -1;
        }

        int freeSlots = 0;
        for (int i = 0, count = a_profileCollection.Slots.Count; i < count; i++)
        {
            if (a_profileCollection.Slots[i].ProfileData == null)
            {
                ++freeSlots;
            }
        }
        return freeSlots;
    }

    public static bool IsNewGame(ProfileCollectionData a_profileCollection)
    {
        if (a_profileCollection == null)
        {
            // A missing collection counts as a new game, as does one whose slots are all empty.
            return true;
        }

        return (GetUsedSlotCount(a_profileCollection) == 0);
    }

    /// <summary>
    /// Gets the index of the first slot with data.
    /// </summary>
    public static int GetFirstFilledSlot(ProfileCollectionData a_profileCollection)
    {
        for (int i = 0; i < a_profileCollection.Slots.Count; i++)
        {
            if (a_profileCollection.Slots[i].ProfileData != null)
            {
                return i;
            }
        }

        // -1 when every slot is empty.
        return -1;
    }

    /// <summary>
    /// Gets the index of the first empty slot.
    /// </summary>
    public static int GetFirstEmptySlot(ProfileCollectionData a_profileCollection)
    {
        for (int i = 0; i < a_profileCollection.Slots.Count; i++)
        {
            if (a_profileCollection.Slots[i].ProfileData == null)
            {
                return i;
            }
        }

        // -1 when every slot is filled; CloneDataInSlot indexes with the result without checking
        // it.
        return -1;
    }

    /// <summary>
    /// Load profile data from a Slot inside a profile collection.
    /// </summary>
    public static ProfileData LoadPlayerProfile(ProfileCollectionData a_profileCollection, int a_slot)
    {
        SlotData slotData = a_profileCollection.Slots[a_slot];
        // An empty slot passes null to MemoryStream, which throws ArgumentNullException, so the
        // slot must be filled.
        return ReadProfileData(slotData.ProfileData);
    }

    /// <summary>
    /// Loads the latest ProfileCollection from disk
    /// </summary>
    public static ProfileCollectionData LoadProfileCollection()
    {
        Debug.Log("Loading ProfileCollection");
        string filePath = PlayerProfileName;
        // Throws IgnorableException when neither the remote nor the local file exists.
        byte[] profileData = LoadFromPath(filePath);
        ProfileCollectionData profileCollection = ReadProfileCollectionData(profileData);

        Debug.Log("ProfileCollection successfully loaded");
        return profileCollection;
    }

    public static byte[] LoadFromPath(string fileName)
    {
        // Load Steam Cloud data if available
        string filePath = GetPlayerProfilePath(fileName, Game.Platform.Steam);

        byte[] profileData;
        // Steam remote storage takes priority, and its path is just the file name; the local
        // fallback sits under persistentDataPath. The remote file is read in one call into a
        // buffer sized by GetFileSize.
        if (!SteamRemoteStorage.FileExists(filePath))
        {
            filePath = GetPlayerProfilePath(fileName, Game.Platform.None);

            if (!File.Exists(filePath))
            {
                throw new IgnorableException("File Not Found : " + fileName);
            }

            profileData = File.ReadAllBytes(filePath);
        }
        else
        {
            int size = SteamRemoteStorage.GetFileSize(filePath);
            profileData = new byte[size];
            SteamRemoteStorage.FileRead(filePath, profileData, size);
        }

        return profileData;
    }

    /// <summary>
    /// Saves the ProfileCollection to the disk.
    /// </summary>
    public static void SavePlayerProfile(ProfileCollectionData a_profileCollection)
    {        
        Debug.LogFormat("Saving ProfileCollection. {0} Slots Total", a_profileCollection.Slots.Count);

        // The same collection is serialized twice: once into memory for Steam remote storage and
        // once straight into the local file.
        string filePath = GetPlayerProfilePath(Game.Platform.Steam);
        MemoryStream ms = new MemoryStream();
        DataUtils.Serialize(ms, a_profileCollection);
        byte[] data = ms.ToArray();
        SteamRemoteStorage.FileWrite(filePath, data, data.Length);

        filePath = GetPlayerProfilePath(Game.Platform.None);
        using (FileStream file = new FileStream(filePath, FileMode.OpenOrCreate))
        {
            DataUtils.Serialize(file, a_profileCollection);
            // OpenOrCreate keeps an existing file's length. Truncating at the write position stops
            // a shorter collection from leaving old bytes at the end.
            file.SetLength(file.Position);
        }

        // Clears the pending-save flag on PauseMenuControlRebind once both copies are written.
        PauseMenuControlRebind.REQUIRES_SAVE = false;        
    }

    public static void SavePlayerProfile(ProfileData a_data, ProfileCollectionData a_profileCollection, int a_slot)
    {
        // A slot of -1 skips writing the profile and saves the collection as it stands.
        if (a_slot != -1)
        {
            WriteProfileToSlot(a_data, a_profileCollection, a_slot);
        }       
        
        SavePlayerProfile(a_profileCollection);
    }

    /// <summary>
    /// Saves a ProfileData to a spot in the ProfileCollection.
    /// </summary>
    public static void WriteProfileToSlot(ProfileData a_data, ProfileCollectionData a_profileCollection, int a_slot)
    {
        Debug.Log("Saving PlayerProfile into slot " + a_slot);

        // These stamps are set on the caller's ProfileData before serializing, so they are part of
        // the stored bytes and remain set on the object afterwards.
        a_data.LastSaveDataVersion = CurrentDataVersion;
        int rev = BuildStampManager.Instance != null && BuildStampManager.Instance.Stamp != null ? BuildStampManager.Instance.Stamp.SvnRevision : -1;
        a_data.LastSaveSVNBuild = rev;

        a_data.LastSaveDateUTC = DateTime.UtcNow;

        byte[] profileData = WriteProfileData(a_data);
        SlotData slotData = a_profileCollection.Slots[a_slot];
        slotData.SlotName = GenerateSlotName(a_data);
        // A profile with no SaveData stores an empty challenge id; otherwise the id comes from its
        // current challenge card.
        slotData.CurrentChallengeId = (a_data.SaveData == null) ? string.Empty : a_data.SaveData.ChallengeCardData.Id;
        // A freshly serialized array replaces the slot's data, so a slot that shared an array
        // after cloning gets its own.
        slotData.ProfileData = profileData;
        slotData.LastSavedTime = DateTime.UtcNow;
    }

    public static void BackupPlayerProfile(string a_extension)
    {
        string path = GetPlayerProfilePath(Game.Platform.None);

        // Only the local file is backed up, and nothing happens if it does not exist.
        if (!File.Exists(path))
        {
            return;
        }

        int rev = BuildStampManager.Instance != null && BuildStampManager.Instance.Stamp != null ? BuildStampManager.Instance.Stamp.SvnRevision : -1;
        // With build 512 and extension ".pre_mod.x", the copy is named as the profile path
        // followed by ".512.pre_mod.x". An existing copy of that name is overwritten.
        string backupFile = path + "." + rev + a_extension;
        
        File.Copy(path, backupFile, true);
    }

    /// <summary>
    /// Deletes all PlayerProfile files out there.
    /// </summary>
    public static void DeletePlayerProfile()
    {
        // Removes the Steam remote copy and the local file, each only if present.
        string path = GetPlayerProfilePath(Game.Platform.Steam);
        if (SteamRemoteStorage.FileExists(path))
        {
            SteamRemoteStorage.FileDelete(path);
        }

        path = GetPlayerProfilePath(Game.Platform.None);

        if (!File.Exists(path))
        {
            return;
        }
        File.Delete(path);
    }

    public static string GetPlayerProfilePath(Game.Platform a_platform)
    {
        return GetPlayerProfilePath(PlayerProfileName, a_platform);
    }

    public static string GetPlayerProfilePath(Game.Platform a_platform, int a_slot)
    {
        return GetPlayerProfilePath(PlayerProfileName + "_" + a_slot.ToString(), a_platform);
    }

    public static string GetPlayerProfilePath(string fileName, Game.Platform a_platform)
    {
        string path;
        // Steam and GOG use the bare file name plus ".profile". Every other platform roots the
        // name under persistentDataPath and sets the extension, so "player_data_2" becomes
        // "player_data_2.profile" in that folder.
        switch (a_platform)
        {
            case Game.Platform.Steam:
            case Game.Platform.GOG:
                path = (fileName + ".profile");
                break;
            default:
                path = Path.Combine(Application.persistentDataPath, fileName);
                path = Path.ChangeExtension(path, ".profile");
                break;
        }

        return path;
    }

    public static ProfileData ReadProfileData(byte[] byteData)
    {
        ProfileData profileData;
        using (MemoryStream ms = new MemoryStream(byteData))
        {
            profileData = DataUtils.Deserialize<ProfileData>(ms);
        }

        return profileData;
    }

    public static byte[] WriteProfileData(ProfileData a_data)
    {
        MemoryStream stream = new MemoryStream();
        DataUtils.Serialize(stream, a_data);
        stream.SetLength(stream.Position);

        byte[] data = stream.ToArray();

        return data;
    }

    internal static ProfileCollectionData ReadProfileCollectionData(Stream a_stream)
    {
        ProfileCollectionData collectionData = DataUtils.Deserialize<ProfileCollectionData>(a_stream);
        return collectionData;
    }

    /// <summary>
    /// Wraps the bytes in a MemoryStream, defers to the stream overload and disposes the stream
    /// after it returns.
    /// </summary>
    public static ProfileCollectionData ReadProfileCollectionData(byte[] a_byteData)
    {
        using (MemoryStream ms = new MemoryStream(a_byteData))
        {
            return ReadProfileCollectionData(ms);
        }
    }

    /// <summary>
    /// Generates A Slot name based on a ProfileData
    /// </summary>
    private static string GenerateSlotName(ProfileData a_data)
    {
        // Profiles with no challenge data get an empty slot name.
        if (a_data.ChallengeData == null)
        {
            return string.Empty;
        }

        // Only the first challenge set is counted, and First throws if there are none.
        ChallengeSet challengeSet = ChallengeSet.AllChallengeSets.First();
        int maxChallenges = 0;
        int completedChallenges = 0;

        float challengePointAmount = 0.85f;
        float tokenPointAmount = 0.15f;

        int challengeTokens = 0;

        foreach (ChallengeTier tier in challengeSet.ChallengeTiers)
        {
            foreach (ChallengeCard challengeCard in tier.ChallengeCardPrefabs)
            {
                maxChallenges++;
                // Looks up saved progress by the prefab's id; a challenge counts only if it was
                // completed at least once.
                ChallengeData data = a_data.ChallengeData.FirstOrDefault(c => c.Id == challengeCard.ChallengePrefab.Id);
                if (data != null && data.TimesCompleted > 0)
                {
                    // Each completed challenge is worth up to two points: one for completion, and
                    // one more when it has no reward token or its token is owned. An owned token
                    // is also tallied in challengeTokens so it is not counted again among the
                    // regular tokens.
                    completedChallenges++;

                    if (a_data.TokenOwners.Contains(challengeCard.ChallengePrefab.Id))
                    {
                        challengeTokens++;
                    }

                    if (challengeCard.ChallengeRewardToken != null)
                    {
                        if (a_data.TokenOwners.Contains(challengeCard.ChallengePrefab.Id))
                        {
                            completedChallenges++;
                        }
                    }
                    else
                    {
                        completedChallenges++;
                    }
                }
            }
        }

        // Points are halved so that a fully finished challenge counts as one. Example: 10
        // challenges, 4 completed and 3 of those fully, gives 7 points, and 3.5 / 10 × 0.85 =
        // 0.2975.
        float challengePoints = ((float)completedChallenges / 2f) / maxChallenges * challengePointAmount;
        float tokenPoints = 0f;

        if (a_data.TokenOwners.Count > 0)
        {
            // 1000 is the token total used when no CardManager is present.
            float maxTokens = 1000;
            if (CardManager.Instance != null)
            {
                maxTokens = CardManager.Instance.TotalTokens;
            }

            float addonTokensCount = a_data.AddonTokenOwners.Count;
            // Regular tokens exclude challenge reward tokens and add-on tokens. Example: 50 owned,
            // 2 from challenges and 3 add-ons, over 1000 total, gives 45 / 1000 × 0.15 = 0.00675.
            float regularTokenCount = (a_data.TokenOwners.Count - challengeTokens - addonTokensCount);

            tokenPoints = regularTokenCount / maxTokens * tokenPointAmount;
        }

        // Continuing the examples, 0.30425 × 100 floors to 30, giving "30%"; the clamp keeps the
        // value between 0 and 100.
        int percent = Mathf.Clamp(Mathf.FloorToInt((challengePoints + tokenPoints) * 100), 0, 100);
        return percent.ToString() + "%";
    }

    /// <summary>
    /// Checks a ProfileCollection to see if any of it's slots are using mods.
    /// </summary>
    public static bool HasModdedSlots(ProfileCollectionData a_collection)
    {
        // True as soon as one slot is flagged; an empty slot list gives false.
        foreach (SlotData slotData in a_collection.Slots)
        {
            if (slotData.UsesMods)
            {
                return true;
            }
        }

        return false;
    }
}
