/*
 * Runs the program's start twice through StartGame, the second time with a profile that has
 * already played, and checks the list of state names it returns. A new profile leads through the
 * intro to the map, and its saved file records one attempt at the first challenge. A profile that
 * has played goes to the attract screen, which deals the campaign's challenge cards in order.
 */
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
        [Fact]
        public void ANewProfileSavesItsCollectionAndGoesToTheIntro()
        {
            // Long enough for the intro's camera shot, after which the first challenge is dealt.
            List<string> states = StartGame(Campaign, 720);

            Assert.Equal(new[] { "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Intro", "GameState_Map" }, states);
            string saved = ProfileUtils.GetPlayerProfilePath(Game.Platform.None);
            Assert.True(File.Exists(saved));
            ProfileCollectionData collection = ProfileUtils.ReadProfileCollectionData(File.ReadAllBytes(saved));
            Assert.Equal(ProfileUtils.MaxSlots, collection.Slots.Count);
            // Single throws unless exactly one challenge is recorded, so slot 0's saved profile
            // holds just the first challenge with one attempt.
            ChallengeData attempt = ProfileUtils.LoadPlayerProfile(collection, 0).ChallengeData.Single();
            Assert.Equal("Challenge_First", attempt.Id);
            Assert.Equal(1, attempt.TimesAttempted);
        }

        [Fact]
        public void AProfileThatHasPlayedIsLoadedBackAndGoesToTheAttractScreen()
        {
            StartGame(Campaign, 60);
            // The first start only creates a profile; recording an attempt and saving it gives the
            // second start a profile that has played.
            ProfileManager.Instance.Profile.ChallengeData.Add(new ChallengeData { Id = "Challenge_First", TimesAttempted = 1 });
            ProfileManager.Instance.SaveAsync();

            List<string> states = StartGame(Campaign, 60);

            // Only the first four states are compared, so whatever follows the attract screen is
            // not checked.
            Assert.Equal(new[] { "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Attract" }, states.GetRange(0, 4));
            // An attempt count of 1 shows that the saved attempt was read back and not counted
            // again.
            Assert.Equal(1, ProfileManager.Instance.Profile.ChallengeData[0].TimesAttempted);
            AttractCardContainerController attractCards = Object.FindObjectOfType<AttractCardContainerController>();
            // The attract screen's cards must name the campaign's challenges in this exact order.
            Assert.Equal(new[] { "Challenge_First", "Challenge_Second", "Challenge_TestBoss" }, attractCards.Cards.Select(a_card => a_card.CardData.Id));
        }
    }
}
