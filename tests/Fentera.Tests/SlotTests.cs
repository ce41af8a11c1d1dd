using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fentera.Data;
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
        private string SavedPath
        {
            get { return ProfileUtils.GetPlayerProfilePath(Game.Platform.None); }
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
            StartGame(Campaign, 800);
            Assert.NotNull(Saved().Slots[0].ProfileData);

            List<string> states = StartGame(Campaign, 2000, Path.Combine(DataFolder, "slots.input"));

            Assert.Equal(new[]
            {
                "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Attract", "GameState_ChallengeMap", "GameState_Profile",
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

            states = StartGame(Campaign, 60);

            Assert.Equal(new[] { "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Attract" }, states.GetRange(0, 4));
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
