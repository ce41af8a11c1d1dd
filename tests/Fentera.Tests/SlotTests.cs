using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Fentera.Data;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// The save slot screen of GameState_Profile driven by the input script Data/slots.input, fed to the controller as
    /// the host feeds it: a slot is reset after its confirm dialogue, an empty slot is picked and gets a new profile,
    /// and the next start reads the same collection back.
    /// </summary>
    public class SlotTests : EngineTest
    {
        private static string Campaign
        {
            get { return Path.Combine(DataFolder, "campaign"); }
        }

        private string SavedPath
        {
            get { return ProfileUtils.GetPlayerProfilePath(Game.Platform.None); }
        }

        private void Create()
        {
            EngineLoop.Reset();
            EngineLoop.Configure(m_dataPath, Campaign);
            FirstScene.Create();
        }

        private static bool ContentLoaded
        {
            get { return !AssetManager.Instance.IsLoading; }
        }

        /// <summary>
        /// Runs the frames with the script's presses. Once the content has loaded it unloads the profile and enters
        /// GameState_Profile, as GameState_StartScreen ends, so the player picks a slot.
        /// </summary>
        private void RunSlotScreen(int a_frames)
        {
            List<string[]> presses = ReadInput(Path.Combine(DataFolder, "slots.input"));
            int next = 0;
            bool entered = false;
            for (int frame = 0; frame < a_frames; frame++)
            {
                if (!entered && ContentLoaded)
                {
                    ProfileManager.Instance.UnloadProfile();
                    Game.Instance.SetActiveGameState<GameState_Profile>();
                    entered = true;
                }
                while (next < presses.Count && int.Parse(presses[next][0], CultureInfo.InvariantCulture) <= frame)
                {
                    InControl.InputManager.SetControl((InControl.InputControlType)Enum.Parse(typeof(InControl.InputControlType), presses[next][2]), float.Parse(presses[next][3], CultureInfo.InvariantCulture));
                    next++;
                }
                EngineLoop.Step();
            }
        }

        private static List<string[]> ReadInput(string a_path)
        {
            var presses = new List<string[]>();
            foreach (string line in File.ReadAllLines(a_path))
            {
                string press = line.Split('#')[0].Trim();
                if (press.Length > 0)
                {
                    presses.Add(press.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
                }
            }
            return presses;
        }

        private ProfileCollectionData Saved()
        {
            return ProfileUtils.ReadProfileCollectionData(File.ReadAllBytes(SavedPath));
        }

        [Fact]
        public void AResetSlotAndANewProfileInThePickedSlotAreSavedAndLoadedBack()
        {
            // Two played profiles, in slots 0 and 1.
            Create();
            Step(5);
            ProfileManager.Instance.Profile.ChallengeData.Add(new ChallengeData { Id = "Challenge_First", TimesAttempted = 3 });
            ProfileManager.Instance.SaveAsync();
            ProfileManager.Instance.SetPlayerProfile(1);
            ProfileManager.Instance.Profile.ChallengeData.Add(new ChallengeData { Id = "Challenge_First", TimesAttempted = 5 });
            ProfileManager.Instance.SaveAsync();
            Step(5);
            byte[] slot0 = Saved().Slots[0].ProfileData;

            Create();
            RunSlotScreen(240);

            Assert.Equal(2, ProfileManager.Instance.SaveSlot);
            Assert.Empty(ProfileManager.Instance.Profile.ChallengeData);
            // The first save of the new profile, as GameState_Intro makes it once the first challenge is dealt.
            ProfileManager.Instance.SaveAsync();
            Step(5);

            ProfileCollectionData saved = Saved();
            Assert.Equal(slot0, saved.Slots[0].ProfileData);
            Assert.Null(saved.Slots[1].ProfileData);
            Assert.NotNull(saved.Slots[2].ProfileData);
            Assert.Null(saved.Slots[3].ProfileData);

            Create();
            Step(5);
            ProfileCollectionData loaded = ProfileManager.Instance.ProfileCollection;
            Assert.Equal(2, ProfileManager.Instance.SaveSlot);
            Assert.Equal(ProfileUtils.MaxSlots, loaded.Slots.Count);
            for (int i = 0; i < ProfileUtils.MaxSlots; i++)
            {
                Assert.Equal(saved.Slots[i].ProfileData, loaded.Slots[i].ProfileData);
                Assert.Equal(saved.Slots[i].SlotName, loaded.Slots[i].SlotName);
                Assert.Equal(saved.Slots[i].LastSavedTime, loaded.Slots[i].LastSavedTime);
            }
            Assert.Equal(3, ProfileUtils.ReadProfileData(loaded.Slots[0].ProfileData).ChallengeData[0].TimesAttempted);
        }
    }
}
