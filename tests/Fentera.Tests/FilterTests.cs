using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fentera.Data;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// A filter the player chooses while building a deck: on the profile of Data/deckbuilder (the first challenge
    /// completed, the cards owned), the second challenge's equipment deck is built; F1 opens the filter bar, the shoulder
    /// buttons step through its filters ("All", then "Weapons", the trait category of the sword's blade trait), and the
    /// collection shows what the chosen filter passes. The presses are the input script Data/filters.input.
    /// </summary>
    public class FilterTests : EngineTest
    {
        private string InputPath
        {
            get { return Path.Combine(DataFolder, "filters.input"); }
        }

        private void CopyProfile()
        {
            string remote = Path.Combine(m_dataPath, "Steam", "remote");
            Directory.CreateDirectory(remote);
            string saved = Path.Combine(DataFolder, "deckbuilder", "Steam", "remote", "player_data.profile");
            File.Copy(saved, Path.Combine(remote, "player_data.profile"), true);
        }

        private static CardContainer Collection
        {
            get
            {
                return DeckBuilder.Instance.BrowserSelectableGroup.transform.Find("Equipment/CardSetBrowser").GetComponent<CardContainer>();
            }
        }

        private static IEnumerable<string> Ids(IEnumerable<Card> a_cards)
        {
            return a_cards.Select(a_card => a_card.CardData.Id);
        }

        [Fact]
        public void TheChosenFilterNarrowsTheCollectionAndTheDeckIsBuiltFromIt()
        {
            CopyProfile();

            List<string> states = StartGame(Campaign, 800, InputPath);

            Assert.Equal(new[] { "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Attract", "GameState_ChallengeMap" }, states);
            ChallengeData saved = ProfileManager.Instance.Profile.ChallengeData.Single(a_data => a_data.Id == "Challenge_Second");
            Assert.Equal(new[] { "Equipment_TestSword" }, saved.PlayerDeckData.EquipmentCardData.Select(a_card => a_card.Id));
        }

        [Fact]
        public void TheBarStepsOnlyWhileOpenAndNotPastItsLastFilter()
        {
            CopyProfile();
            // Built, the filters closed: the bumper took no step.
            StartGame(Campaign, 650, InputPath);
            DeckBuilderFilterBar bar = Object.FindObjectsOfType<DeckBuilderFilterBar>().Single();
            Assert.Equal(-1, bar.ActiveIndex);
            Assert.Equal(new[] { "Equipment_TestSword", "Equipment_TestHelm" }, Ids(Collection.Cards));

            CopyProfile();
            // Open, on "All": every card.
            StartGame(Campaign, 690, InputPath);
            Assert.Equal(0, Object.FindObjectsOfType<DeckBuilderFilterBar>().Single().ActiveIndex);
            Assert.Equal(new[] { "Equipment_TestSword", "Equipment_TestHelm" }, Ids(Collection.Cards));

            CopyProfile();
            // On "Weapons", a press past it: the sword alone, the helm in the pool.
            StartGame(Campaign, 730, InputPath);
            Assert.Equal(1, Object.FindObjectsOfType<DeckBuilderFilterBar>().Single().ActiveIndex);
            Assert.Equal(new[] { "Equipment_TestSword" }, Ids(Collection.Cards));
            Assert.Equal(new[] { "Equipment_TestHelm" }, Ids(DeckBuilder.Instance.ActiveMode.Deck.CardPoolContainer.Cards));
        }
    }
}
