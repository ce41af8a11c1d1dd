using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fentera.Data;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// The start screen the program starts on, as a player leaves it: New Game on a new profile; the store, the news feed
    /// and Continue on a played one. Then the buttons each is offered and the slot choice backed out of.
    /// </summary>
    public class StartScreenTests : EngineTest
    {
        private static UILabel NewsTitle
        {
            get { return StartScreenHelper.Instance.StartScreen.transform.Find("NewsFeed/Title").GetComponent<UILabel>(); }
        }

        [Fact]
        public void ANewGameIsSavedInTheFirstSlotAndAPlayedProfileClaimsTheFreeSetReadsTheNewsAndContinues()
        {
            // A new data folder: New Game goes through the profile state into the intro; no feed is there to read.
            List<string> states = null;
            string log = Logged(() => states = StartGame(Campaign, 720));

            Assert.Equal(new[] { "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Intro", "GameState_Map" }, states);
            ProfileCollectionData collection = ProfileUtils.ReadProfileCollectionData(File.ReadAllBytes(ProfileUtils.GetPlayerProfilePath(Game.Platform.None)));
            Assert.Equal("Challenge_First", ProfileUtils.LoadPlayerProfile(collection, 0).ChallengeData.Single().Id);
            Assert.Contains("[Error] Could not get the news feed", log);
            // The start screen's UI went with the start scene.
            Assert.Null(StartScreenHelper.Instance);

            // The same folder with a feed: the store lists the paid set, not owned, and the free one, claimed; the news
            // shows its second entry after the first while the menu waits; Continue goes on to the attract screen.
            File.Copy(Path.Combine(DataFolder, "newsfeed.json"), Path.Combine(m_dataPath, "newsfeed.json"));
            // What the start screen shows at each press, the last one Continue, before the start scene goes.
            ContentFeedData.ContentState[] items = null;
            bool unseen = false, newContentShown = true;
            string newsTitle = null;
            UIInputManager.InputButtonDelegate record = a_button =>
            {
                if (StartScreenHelper.Instance != null)
                {
                    AddonContentUI store = StartScreenHelper.Instance.AddonContent;
                    items = store.GetComponentsInChildren<AddonContentUIItem>(true).Select(a_item => a_item.State).ToArray();
                    unseen = store.HasUnseenAddons();
                    newContentShown = StartScreenHelper.Instance.StartScreen.transform.Find("Buttons/Store/NewContent").gameObject.activeSelf;
                    newsTitle = NewsTitle.text;
                }
            };
            UIInputManager.OnInputButton += record;
            try
            {
                log = Logged(() => states = StartGame(Campaign, 700 - k_startScreenFrames, Path.Combine(DataFolder, "startscreen.store.input")));
            }
            finally
            {
                UIInputManager.OnInputButton -= record;
            }

            Assert.Equal(new[] { "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Attract" }, states);
            Assert.Contains("[ADDON] Activating Free Addon AddonSet_Free", log);
            Assert.Equal(new[] { ContentFeedData.ContentState.Available, ContentFeedData.ContentState.Claimed }, items);
            Assert.Contains("AddonSet_Free", ProfileManager.Instance.ProfileCollection.ActivatedFreeAddons);
            Assert.Equal(unseen, newContentShown);
            Assert.Equal("News title 2", newsTitle);
        }

        [Fact]
        public void ANewProfileIsOfferedNewGameAndSettingsAndAPlayedOneContinueLoadGameAndTheStoreBesides()
        {
            // Before the first button is pressed.
            StartGame(Campaign, 99 - k_startScreenFrames);
            Assert.Equal(new[] { "NewGame", "Settings" }, OfferedButtons());

            ProfileManager.Instance.Profile.ChallengeData.Add(new ChallengeData { Id = "Challenge_First", TimesAttempted = 1 });
            ProfileManager.Instance.SaveAsync();
            StartGame(Campaign, 99 - k_startScreenFrames);
            Assert.Equal(new[] { "Continue", "NewGame", "LoadGame", "Settings", "Store" }, OfferedButtons());
        }

        [Fact]
        public void ASlotChoiceBackedOutOfKeepsTheSlotInPlayAndBringsTheMenuBack()
        {
            StartGame(Campaign, 60);
            ProfileManager.Instance.Profile.ChallengeData.Add(new ChallengeData { Id = "Challenge_First", TimesAttempted = 1 });
            ProfileManager.Instance.SaveAsync();

            // Load Game, then back out of the slot choice.
            StartGame(Campaign, 260 - k_startScreenFrames, Path.Combine(DataFolder, "startscreen.load.input"));

            Assert.Equal(0, ProfileManager.Instance.SaveSlot);
            Assert.Equal(StartScreenController.StartSequence.StartScreen_LoadGame_Back, StartScreenController.Instance.Sequence);
            Assert.Equal("StartScreenMenu", MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Primary).name);
            Assert.IsType<GameState_StartScreen>(Game.Instance.ActiveGameState);
        }

        private static IEnumerable<string> OfferedButtons()
        {
            Transform buttons = StartScreenHelper.Instance.StartScreen.transform.Find("Buttons");
            return buttons.GetComponentsInChildren<UISelectable>(true).Where(a_button => a_button.transform.parent == buttons && a_button.gameObject.activeSelf).Select(a_button => a_button.name);
        }
    }
}
