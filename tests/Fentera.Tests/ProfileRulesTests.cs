/*
 * Checks ProfileManager's rules for profile slots. These cover version updates, deleting a slot,
 * picking the most recent save, choosing a slot for a new game, and recovering from a damaged or
 * missing profile file. Every test builds the same host, a disabled GameObject carrying the Steam
 * components and the manager. Most tests also push their slot contents through SaveAsync and
 * LoadAsync, so the checks see data read back from the file rather than the objects they set up.
 */
using System;
using System.IO;
using System.Text;
using Fentera.Data;
using Fentera.Platform;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// The rules that profiles and saves rest on, run through ProfileManager on the Steam platform as the host builds
    /// them, with the profile collection going through the file in the data folder.
    /// </summary>
    public class ProfileRulesTests : EngineTest
    {
        /// <summary>
        /// Bytes that are not a serialized profile; they stand in for a damaged file or a damaged
        /// slot.
        /// </summary>
        private static readonly byte[] s_garbage = Encoding.ASCII.GetBytes("garbage, not a saved profile");

        /// <summary>
        /// The data version a freshly made profile is stamped with, read from a new profile so the
        /// tests never hard-code it.
        /// </summary>
        private static int CurrentVersion
        {
            get { return ProfileUtils.New().CreationDataVersion; }
        }

        private static string ProfilePath
        {
            // The file that the load and save calls below read and write.
            get { return ProfileUtils.GetPlayerProfilePath(Game.Platform.None); }
        }

        /// <summary>
        /// The platform first, then the profile manager, woken together as the first scene does.
        /// </summary>
        private static ProfileManager Host()
        {
            // The root stays inactive while components are added, so none of them wakes until all
            // three are present and activation wakes them together.
            var root = new GameObject("Game");
            root.SetActive(false);
            root.AddComponent<SteamManager>();
            root.AddComponent<SteamPlatform>();
            ProfileManager manager = root.AddComponent<ProfileManager>();
            root.SetActive(true);
            // Confirms that the Steam platform registered itself as the current platform during
            // that wake.
            Assert.Same(SteamPlatform.Instance, PlatformLocator.GetCurrentPlatform());
            return manager;
        }

        /// <summary>
        /// A host whose collection has been loaded (a fresh one when no file exists) with the given profiles in their
        /// slots (null leaves a slot empty), saved and read back from the file.
        /// </summary>
        private static ProfileManager HostWithSlots(params ProfileData[] a_profiles)
        {
            ProfileManager manager = Host();
            // The tests read the result straight after the call, so the load has finished by the
            // time it returns here.
            manager.LoadAsync();
            DateTime now = DateTime.UtcNow;
            for (int i = 0; i < a_profiles.Length; i++)
            {
                if (a_profiles[i] != null)
                {
                    // Profile i goes in slot i, and a null entry skips that slot and leaves it
                    // empty.
                    SlotData slot = manager.ProfileCollection.Slots[i];
                    slot.ProfileData = ProfileUtils.WriteProfileData(a_profiles[i]);
                    // A larger mark means an older save: marks 3, 1 and 2 give save times 3, 1 and
                    // 2 hours before now.
                    slot.LastSavedTime = now.AddHours(-a_profiles[i].CreationSVNBuild);
                }
            }
            // A save followed by a load makes every caller work on the collection as read back
            // from the file.
            manager.SaveAsync(false);
            manager.LoadAsync();
            return manager;
        }

        /// <summary>
        /// A profile marked by its build number, which also says how many hours ago its slot was saved.
        /// </summary>
        private static ProfileData Profile(int a_mark, int a_version = 0, SaveData a_run = null)
        {
            return new ProfileData { CreationSVNBuild = a_mark, CreationDataVersion = a_version, LastSaveDataVersion = a_version, SaveData = a_run };
        }

        [Fact]
        public void AnOlderDataVersionLosesItsRunAndIsStampedCurrentAndACurrentOneIsLeftAlone()
        {
            var run = new SaveData { PlayerData = new PlayerData { Gold = 40 } };
            ProfileData current = Profile(2, CurrentVersion - 1, run);
            // This profile is old only by its creation version, while its last-save version is
            // current; the first slot's profile is old by both.
            current.LastSaveDataVersion = CurrentVersion;
            ProfileManager manager = HostWithSlots(Profile(1, CurrentVersion - 1, run), current);

            manager.SetPlayerProfile(0);
            // True reports that an update happened: the run in slot 0 is dropped and its last-save
            // version is stamped current.
            Assert.True(manager.CheckForUpdate());
            Assert.Null(manager.Profile.SaveData);
            Assert.Equal(CurrentVersion, manager.Profile.LastSaveDataVersion);

            manager.SetPlayerProfile(1);
            // The profile in slot 1 needs no update, so its run is kept, with the 40 gold still
            // present.
            Assert.False(manager.CheckForUpdate());
            Assert.Equal(40, manager.Profile.SaveData.PlayerData.Gold);
            Assert.Equal(CurrentVersion, manager.Profile.LastSaveDataVersion);
        }

        [Fact]
        public void DeletingASlotEmptiesItInTheSavedFileAndLeavesTheOthers()
        {
            ProfileManager manager = HostWithSlots(Profile(1), Profile(2), Profile(3));
            SlotData modded = manager.ProfileCollection.Slots[1];
            // Mod data is put on the slot to be deleted so the test can show that clearing the
            // slot removes it as well.
            modded.UsesMods = true;
            modded.Mods.Add(new ModData { Name = "tweaks" });
            // The neighbouring slots' bytes are captured before the delete, so the later content
            // comparisons show they passed through unchanged.
            byte[] first = manager.ProfileCollection.Slots[0].ProfileData;
            byte[] third = manager.ProfileCollection.Slots[2].ProfileData;

            // What the save slot menu's delete (UISaveSlotContainer.DeleteSlot) does.
            ProfileUtils.ClearDataInSlot(manager.ProfileCollection, 1);
            manager.SaveAsync(false);
            manager.LoadAsync();

            SlotData cleared = manager.ProfileCollection.Slots[1];
            Assert.Null(cleared.ProfileData);
            Assert.False(cleared.UsesMods);
            Assert.Empty(cleared.Mods);
            // The cleared slot keeps its index while its data, mod flag and mod list are emptied.
            Assert.Equal(1, cleared.SlotIndex);
            Assert.Equal(first, manager.ProfileCollection.Slots[0].ProfileData);
            Assert.Equal(third, manager.ProfileCollection.Slots[2].ProfileData);
            // Three filled slots minus the one deleted leaves two.
            Assert.Equal(2, ProfileUtils.GetUsedSlotCount(manager.ProfileCollection));
        }

        [Fact]
        public void TheMostRecentlySavedSlotIsLoadedAndANewGameTakesTheFirstEmptySlot()
        {
            // Slot 2 was saved an hour ago, slots 0 and 3 longer ago; slot 1 is empty.
            ProfileManager manager = HostWithSlots(Profile(3), null, Profile(1), Profile(2));
            ProfileCollectionData collection = manager.ProfileCollection;
            Assert.False(ProfileUtils.IsNewGame(collection));
            // GetFirstFilledSlot goes by position, not by save time, so it gives 0 even though
            // slot 2 is the newest.
            Assert.Equal(0, ProfileUtils.GetFirstFilledSlot(collection));

            Assert.True(manager.LoadMostRecentSave());
            // Slot 2 was saved 1 hour ago, slot 3 2 hours ago and slot 0 3 hours ago, so slot 2
            // wins; its profile carries mark 1.
            Assert.Equal(2, manager.SaveSlot);
            Assert.Equal(1, manager.Profile.CreationSVNBuild);

            // The start screen's new game.
            int empty = ProfileUtils.GetFirstEmptySlot(collection);
            Assert.Equal(1, empty);
            // Selecting an empty slot returns false and makes a fresh profile at the current data
            // version in that slot.
            Assert.False(manager.SetPlayerProfile(empty));
            Assert.Equal(1, manager.SaveSlot);
            Assert.Equal(CurrentVersion, manager.Profile.CreationDataVersion);
            // The manager's slot data is the collection's own slot object, so any change to it
            // shows up in the collection.
            Assert.Same(collection.Slots[1], manager.SaveSlotData);
        }

        [Fact]
        public void WithNoSavedSlotANewProfileGoesInSlotZero()
        {
            ProfileManager manager = HostWithSlots();
            // Starting from slot 3 lets the later check show that slot 0 was chosen rather than
            // left over.
            manager.SaveSlot = 3;
            Assert.True(ProfileUtils.IsNewGame(manager.ProfileCollection));
            Assert.Equal(-1, ProfileUtils.GetFirstFilledSlot(manager.ProfileCollection));

            // What Game does when it wakes.
            Assert.False(manager.LoadMostRecentSave());
            // The -1 that GetFirstFilledSlot returns for an empty collection is passed on, and a
            // new profile lands in slot 0.
            Assert.False(manager.SetPlayerProfile(-1));

            Assert.Equal(0, manager.SaveSlot);
            Assert.Equal(CurrentVersion, manager.Profile.CreationDataVersion);
            Assert.Null(manager.Profile.SaveData);
        }

        [Fact]
        public void ADamagedProfileFileIsReplacedByAResetCollectionThatIsSaved()
        {
            ProfileManager manager = Host();
            // The damaged file is written after the host is built but before the load, so the load
            // reads it.
            File.WriteAllBytes(ProfilePath, s_garbage);
            bool completed = false;
            manager.OnLoadComplete = () => completed = true;

            manager.LoadAsync();

            Assert.True(manager.IsProfileLoaded);
            // The completion callback still fires when the file cannot be read.
            Assert.True(completed);
            Assert.Equal(ProfileUtils.MaxSlots, manager.ProfileCollection.Slots.Count);
            Assert.True(ProfileUtils.IsNewGame(manager.ProfileCollection));
            // Reading the file again shows that the reset collection, with all MaxSlots slots, was
            // written back over the damaged bytes.
            ProfileCollectionData saved = ProfileUtils.ReadProfileCollectionData(File.ReadAllBytes(ProfilePath));
            Assert.Equal(ProfileUtils.MaxSlots, saved.Slots.Count);
        }

        [Fact]
        public void AMissingProfileFileGivesAResetCollectionThatIsSaved()
        {
            ProfileManager manager = Host();
            // This guards the precondition that no profile file exists before the load.
            Assert.False(File.Exists(ProfilePath));

            manager.LoadAsync();

            Assert.True(manager.IsProfileLoaded);
            Assert.Equal(ProfileUtils.MaxSlots, manager.ProfileCollection.Slots.Count);
            Assert.True(File.Exists(ProfilePath));
        }

        [Fact]
        public void ADamagedSlotIsBackedUpAndGivesANewProfileInThatSlot()
        {
            ProfileManager manager = HostWithSlots(Profile(1), Profile(2));
            // Slot 1's bytes are replaced, and the save and load put the damaged slot through the
            // file.
            manager.ProfileCollection.Slots[1].ProfileData = s_garbage;
            manager.SaveAsync(false);
            manager.LoadAsync();
            // Slot 0 is selected first, so the later check shows that resetting slot 1 left slot
            // 0's data in place.
            manager.SetPlayerProfile(0);

            Assert.False(manager.SetPlayerProfile(1));

            Assert.Equal(1, manager.SaveSlot);
            Assert.Equal(CurrentVersion, manager.Profile.CreationDataVersion);
            Assert.Null(manager.ProfileCollection.Slots[1].ProfileData);
            Assert.NotNull(manager.ProfileCollection.Slots[0].ProfileData);
            // The backup sits beside the profile file under this suffix and holds the collection
            // as it was before the reset, including the damaged bytes.
            byte[] backup = File.ReadAllBytes(ProfilePath + ".-1.1.reset");
            Assert.Equal(s_garbage, ProfileUtils.ReadProfileCollectionData(backup).Slots[1].ProfileData);
        }
    }
}
