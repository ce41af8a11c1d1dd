using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Fentera.Data;
using InControl;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// The save slot screen as a player reaches it: from a started game, the pause screen's switch user and its confirm
    /// unload the profile and GameState_Profile shows the slots. The presses are the input script Data/slots.input, fed
    /// frame by frame as the host feeds it: a slot is reset after its confirm dialogue, an empty slot is picked and the
    /// game starts its new profile with the intro, which saves it, and the next start reads the same collection back.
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

        /// <summary>
        /// A start as the host makes it: the first scene, GameState_Start once the content has loaded, and the presses
        /// of the input script on their frames. Returns the game states entered.
        /// </summary>
        private List<string> Start(int a_frames, string a_inputPath = null)
        {
            EngineLoop.Reset();
            EngineLoop.Configure(m_dataPath, Campaign);
            FirstScene.Create();
            var states = new List<string>();
            Game.Instance.OnGameStateEntered += a_state => states.Add(a_state.GetType().Name);

            List<string[]> presses = a_inputPath != null ? ReadInput(a_inputPath) : new List<string[]>();
            int next = 0;
            bool started = false;
            for (int frame = 0; frame < a_frames; frame++)
            {
                started = started || FirstScene.TryStart();
                while (next < presses.Count && int.Parse(presses[next][0], CultureInfo.InvariantCulture) <= frame)
                {
                    Apply(presses[next]);
                    next++;
                }
                EngineLoop.Step();
            }
            return states;
        }

        /// <summary>
        /// The host's script: "FRAME key NAME 1|0" or "FRAME pad CONTROL VALUE" a line, '#' starting a comment.
        /// </summary>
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
            return presses.OrderBy(a_press => int.Parse(a_press[0], CultureInfo.InvariantCulture)).ToList();
        }

        private static void Apply(string[] a_press)
        {
            float value = a_press.Length > 3 ? float.Parse(a_press[3], CultureInfo.InvariantCulture) : 1f;
            if (a_press[1] == "key")
            {
                UnityEngine.Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), a_press[2], true), value != 0f);
                Key key;
                if (Enum.TryParse(a_press[2], true, out key))
                {
                    InControl.InputManager.SetKey(key, value != 0f);
                }
            }
            else
            {
                InControl.InputManager.SetControl((InputControlType)Enum.Parse(typeof(InputControlType), a_press[2], true), value);
            }
        }

        private ProfileCollectionData Saved()
        {
            return ProfileUtils.ReadProfileCollectionData(File.ReadAllBytes(SavedPath));
        }

        [Fact]
        public void SwitchingUserResetsASlotAndTheNewProfileOfThePickedSlotIsSavedAndLoadedBack()
        {
            // A played profile in slot 0, made as a first start makes it: the intro saves the first challenge's
            // attempt.
            Start(800);
            Assert.NotNull(Saved().Slots[0].ProfileData);

            List<string> states = Start(2000, Path.Combine(DataFolder, "slots.input"));

            Assert.Equal(new[]
            {
                "GameState_Start", "GameState_Attract", "GameState_ChallengeMap", "GameState_Profile",
                "GameState_Start", "GameState_Intro", "GameState_Map",
            }, states);
            Assert.Equal(1, ProfileManager.Instance.SaveSlot);
            Assert.False(MenuManager.Instance.Paused);

            ProfileCollectionData saved = Saved();
            Assert.Null(saved.Slots[0].ProfileData);
            Assert.NotNull(saved.Slots[1].ProfileData);
            Assert.Null(saved.Slots[2].ProfileData);
            Assert.Null(saved.Slots[3].ProfileData);
            ChallengeData attempt = ProfileUtils.ReadProfileData(saved.Slots[1].ProfileData).ChallengeData.Single();
            Assert.Equal("Challenge_First", attempt.Id);
            Assert.Equal(1, attempt.TimesAttempted);

            states = Start(60);

            Assert.Equal(new[] { "GameState_Start", "GameState_Attract" }, states.GetRange(0, 2));
            ProfileCollectionData loaded = ProfileManager.Instance.ProfileCollection;
            Assert.Equal(1, ProfileManager.Instance.SaveSlot);
            Assert.Equal(ProfileUtils.MaxSlots, loaded.Slots.Count);
            for (int i = 0; i < ProfileUtils.MaxSlots; i++)
            {
                Assert.Equal(saved.Slots[i].ProfileData, loaded.Slots[i].ProfileData);
                Assert.Equal(saved.Slots[i].SlotName, loaded.Slots[i].SlotName);
                Assert.Equal(saved.Slots[i].LastSavedTime, loaded.Slots[i].LastSavedTime);
            }
            Assert.Equal(1, ProfileManager.Instance.Profile.ChallengeData.Single().TimesAttempted);
        }
    }
}
