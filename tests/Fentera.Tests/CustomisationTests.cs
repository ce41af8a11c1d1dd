using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fentera.Data;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// Hero customisation as a player reaches it from the challenge map: a profile that has completed both challenges
    /// (which opens the map's customisation section), a woman of the second origin in the third female style, switches
    /// to the male set, whose two styles do not hold the third, picks the first origin, the first male style and the
    /// second colour, and saves the look. The presses are the input script Data/customisation.input.
    /// </summary>
    public class CustomisationTests : EngineTest
    {
        private string InputPath
        {
            get { return Path.Combine(DataFolder, "customisation.input"); }
        }

        /// <summary>
        /// The profile in slot 0: both challenges completed, the look the intro's gender choice leaves (gender set, the
        /// origin and style only given).
        /// </summary>
        private void SaveProfile()
        {
            StartGame(Campaign, 60);
            ProfileData profile = ProfileManager.Instance.Profile;
            profile.ChallengeData.Add(new ChallengeData { Id = "Challenge_First", TimesAttempted = 1, TimesCompleted = 1 });
            profile.ChallengeData.Add(new ChallengeData { Id = "Challenge_Second", TimesAttempted = 1, TimesCompleted = 1 });
            profile.CustomisationData = new CustomisationData
            {
                Gender = (int)PlayerGender.Female, GenderSet = true, Ethnicity = (int)PlayerEthnicity.Hispanic, Style = 2,
            };
            ProfileManager.Instance.SaveAsync();
        }

        private static IEnumerable<string> Ids(IEnumerable<Card> a_cards)
        {
            return a_cards.Select(a_card => a_card.CardData.Id);
        }

        [Fact]
        public void TheLookChosenOnTheChallengeMapIsSavedAndComesBackOnTheNextRun()
        {
            SaveProfile();

            // The screen shuffles its cards as it makes them.
            Random.InitState(1);
            List<string> states = StartGame(Campaign, 1900, InputPath);

            Assert.Equal(new[]
            {
                "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Attract", "GameState_ChallengeMap", "GameState_Customisation_In",
                "GameState_Customisation", "GameState_Customisation_Out", "GameState_ChallengeMap",
            }, states);
            CustomisationData saved = ProfileUtils.LoadPlayerProfile(ProfileUtils.ReadProfileCollectionData(File.ReadAllBytes(ProfileUtils.GetPlayerProfilePath(Game.Platform.None))), 0)
                .CustomisationData;
            Assert.Equal((int)PlayerGender.Male, saved.Gender);
            Assert.Equal((int)PlayerEthnicity.Caucasian, saved.Ethnicity);
            Assert.Equal(0, saved.Style);
            Assert.Equal(1, saved.Colour);
            // Every option the screen offered is now the player's choice, the sigil left as it was too.
            Assert.True(saved.EthnicitySet && saved.StyleSet && saved.ColourSet && saved.SigilSet);

            // The next run on the same folder builds the hero from the male set, in its first style and the second colour.
            StartGame(Campaign, 120);
            PlayerCustomisation customisation = Player.Instance.Customisation;
            Assert.Equal(PlayerGender.Male, customisation.Gender);
            Assert.Equal(PlayerEthnicity.Caucasian, customisation.Ethnicity);
            Assert.Equal(0, customisation.Style);
            Assert.Equal(1, customisation.Colour);
            Assert.Equal("PlayerGender_TestMale", customisation.GenderSet.name);
            Assert.Equal("PlayerStyle_TestMale0", customisation.StyleSet.name);
            Assert.Equal("PlayerOrigin_TestA", customisation.EthnicitySet.name);
        }

        [Fact]
        public void AStyleTheNewGenderSetDoesNotHoldIsReplacedAndOnlyThatSetsStylesAreOffered()
        {
            SaveProfile();
            Random.InitState(1);
            // Up to the style slot's carousel, after the switch to the male set, done pressed there.
            StartGame(Campaign, 1410, InputPath);

            UICustomisation screen = Object.FindObjectOfType<UICustomisation>();
            CustomisedModelDisplay display = CustomisationManager.Instance.CustomModelDisplay;
            Assert.IsType<UICustomisationState_ChooseCarousel>(screen.GetComponent<UICustomisationStateMachine>().ActiveState);
            // The third style became the male set's last, and the hero shows it on the male model.
            Assert.Equal((int)PlayerGender.Male, screen.TargetValues.GetValue(CustomisationCard.CustomisationType.Gender));
            Assert.Equal(1, screen.TargetValues.GetValue(CustomisationCard.CustomisationType.Style));
            Assert.Equal(PlayerGender.Male, display.CurrentModel.Gender);
            Assert.Contains(display.CurrentModel.GetComponentsInChildren<Transform>(), a_node => a_node.name == "PlayerHair_TestB(Clone)");
            // The carousel offers the male styles only, the one in use in front.
            CarouselBrowser carousel = screen.GetComponentInChildren<CarouselBrowser>();
            Assert.Equal(new[] { "Customisation_TestStyleMale1", "Customisation_TestStyleMale0" }, Ids(carousel.Container.Cards));
            Assert.Equal("Customisation_TestStyleMale1", carousel.FrontCard.CardData.Id);

            Assert.Equal(new[] { 2, 1, 0, 0 }, new[]
            {
                display.ClampStyle(2, PlayerGender.Female), display.ClampStyle(2, PlayerGender.Male),
                display.ClampStyle(-1, PlayerGender.Male), display.ClampStyle(0, PlayerGender.Male),
            });
            // A gender's styles in the order of their index, only those the set of the model shown holds.
            Assert.Equal(new[] { "Customisation_TestStyleMale0", "Customisation_TestStyleMale1" }, Ids(screen.GetStyleCards(PlayerGender.Male, PlayerEthnicity.Hispanic)));
            Assert.Equal(new[] { "Customisation_TestStyleFemale0", "Customisation_TestStyleFemale1" }, Ids(screen.GetStyleCards(PlayerGender.Female, PlayerEthnicity.Hispanic)));
        }

        [Fact]
        public void AnOptionIsWrittenOnlyWhenTheScreenOfferedItAndItChanged()
        {
            StartGame(Campaign, 60);
            int value = 0;
            bool set = false;

            // Not offered: nothing is written.
            string log = Logged(() => CustomisationHelper.SetCustomisationOption(CustomisationCard.CustomisationType.Sigil, false, 2, ref value, ref set));
            Assert.Equal((0, false), (value, set));
            Assert.DoesNotContain("Customisation:Sigil", log);

            // The default value chosen: marked as the player's choice.
            log = Logged(() => CustomisationHelper.SetCustomisationOption(CustomisationCard.CustomisationType.Sigil, true, 0, ref value, ref set));
            Assert.Equal((0, true), (value, set));
            Assert.Contains("Customisation:Sigil:Set = 0", log);

            // The same value again: nothing changes, nothing is posted.
            log = Logged(() => CustomisationHelper.SetCustomisationOption(CustomisationCard.CustomisationType.Sigil, true, 0, ref value, ref set));
            Assert.DoesNotContain("Customisation:Sigil", log);

            log = Logged(() => CustomisationHelper.SetCustomisationOption(CustomisationCard.CustomisationType.Sigil, true, 2, ref value, ref set));
            Assert.Equal((2, true), (value, set));
            Assert.Contains("Customisation:Sigil:Changed = 2", log);
        }
    }
}
