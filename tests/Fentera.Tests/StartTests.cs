using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fentera.Data;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// The program's start, as the host makes it: the first scene, then GameState_Start's choice of the next state.
    /// </summary>
    public class StartTests : EngineTest
    {
        private static string Campaign
        {
            get { return Path.Combine(DataFolder, "campaign"); }
        }

        private List<string> Start(string a_assetsPath, int a_frames = 60)
        {
            EngineLoop.Reset();
            EngineLoop.Configure(m_dataPath, a_assetsPath);
            FirstScene.Create();
            var states = new List<string>();
            Game.Instance.OnGameStateEntered += a_state => states.Add(a_state.GetType().Name);
            bool started = false;
            for (int frame = 0; frame < a_frames; frame++)
            {
                started = started || FirstScene.TryStart();
                EngineLoop.Step();
            }
            return states;
        }

        [Fact]
        public void ANewProfileSavesItsCollectionAndGoesToTheIntro()
        {
            // Long enough for the intro's camera shot, after which the first challenge is dealt.
            List<string> states = Start(Campaign, 720);

            Assert.Equal(new[] { "GameState_Start", "GameState_Intro", "GameState_Map" }, states);
            string saved = ProfileUtils.GetPlayerProfilePath(Game.Platform.None);
            Assert.True(File.Exists(saved));
            ProfileCollectionData collection = ProfileUtils.ReadProfileCollectionData(File.ReadAllBytes(saved));
            Assert.Equal(ProfileUtils.MaxSlots, collection.Slots.Count);
            ChallengeData attempt = ProfileUtils.LoadPlayerProfile(collection, 0).ChallengeData.Single();
            Assert.Equal("Challenge_First", attempt.Id);
            Assert.Equal(1, attempt.TimesAttempted);
        }

        [Fact]
        public void AProfileThatHasPlayedIsLoadedBackAndGoesToTheAttractScreen()
        {
            Start(Campaign);
            ProfileManager.Instance.Profile.ChallengeData.Add(new ChallengeData { Id = "Challenge_First", TimesAttempted = 1 });
            ProfileManager.Instance.SaveAsync();

            List<string> states = Start(Campaign);

            Assert.Equal(new[] { "GameState_Start", "GameState_Attract" }, states.GetRange(0, 2));
            Assert.Equal(1, ProfileManager.Instance.Profile.ChallengeData[0].TimesAttempted);
            AttractCardContainerController attractCards = Object.FindObjectOfType<AttractCardContainerController>();
            Assert.Equal(new[] { "Challenge_First" }, attractCards.Cards.Select(a_card => a_card.CardData.Id));
        }
    }
}
