using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fentera.Data;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// A challenge started from the deck builder, as a player starts it: the profile of Data/deckbuilder.input (the first
    /// challenge completed, three encounter cards, two equipment cards, two loadout cards and two companions owned) builds
    /// the second challenge's decks as that script does, and the start on the nav bar (the pad's Back) deals the challenge
    /// from them. The presses are the input script Data/deal.input.
    /// </summary>
    public class DealTests : EngineTest
    {
        private string InputPath
        {
            get { return Path.Combine(DataFolder, "deal.input"); }
        }

        private static IEnumerable<string> Ids(IEnumerable<Card> a_cards)
        {
            return a_cards.Select(a_card => a_card.CardData.Id);
        }

        [Fact]
        public void AChallengeStartedFromTheDeckBuilderIsDealtFromTheChosenDecks()
        {
            SaveDeckBuilderProfile();

            List<string> states = null;
            string log = Logged(() => states = StartGame(Campaign, 1700, InputPath));

            Assert.Equal(new[] { "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Attract", "GameState_ChallengeMap", "GameState_Map" }, states);
            Assert.Single(log.Split('\n'), a_line => a_line.Contains("Challenge:Challenge_Second:Start"));
            Assert.Contains("[Log] Beginning dungeon level 0", log);
            ChallengeData saved = ProfileManager.Instance.Profile.ChallengeData.Single(a_data => a_data.Id == "Challenge_Second");
            Assert.Equal(1, saved.TimesAttempted);

            // The map is dealt the encounter deck's two cards, not the platinum card left out; the equipment deck holds
            // the sword; the loadout's blessing is on; the falcon is the companion, the hound stockpiled.
            List<string> dealt = Map.Instance.MapLayout.Slots.SelectMany(a_slot => Ids(a_slot.Cards)).ToList();
            Assert.Contains("Encounter_TestAlpha", dealt);
            Assert.Contains("Encounter_TestBeta", dealt);
            Assert.DoesNotContain("Encounter_TestGamma", dealt);
            Assert.Equal(new[] { "Equipment_TestSword" }, Ids(DeckManager.Instance.EquipmentDeck.Cards));
            Assert.Equal(new[] { "Modifier_TestBlessing" }, Player.Instance.ModifiersData.Blessings.Select(a_data => a_data.Card.CardData.Id));
            Assert.Equal("Companion_TestFalcon", Player.Instance.CompanionCard.CardData.Id);
            Assert.Equal(new[] { "Companion_TestHound" }, Ids(DeckManager.Instance.CompanionDeck.Cards));
        }

        [Fact]
        public void TheStartIsRefusedUntilEveryDeckIsReady()
        {
            SaveDeckBuilderProfile();

            // The start pressed on the decks before any is built: the builder stays on them, nothing is attempted.
            List<string> states = StartGame(Campaign, 590, InputPath);
            Assert.Equal(new[] { "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Attract", "GameState_ChallengeMap" }, states);
            Assert.False(DeckBuilder.Instance.AllDecksReady);
            Assert.IsType<DeckBuilderState_SelectMode>(DeckBuilder.Instance.GetComponent<DeckBuilderStateMachine>().ActiveState);
            Assert.Equal(0, Challenge.Instance.Data.TimesAttempted);
        }

        [Fact]
        public void TheDealTakesTheChallengeCardThenEachDeckInTheBuildersOrderAndStockpilesTheCompanionNotChosen()
        {
            SaveDeckBuilderProfile();
            // The deal's ring, once every card has been dealt into it.
            StartGame(Campaign, 1300, InputPath);

            CardContainer ring = DeckManager.Instance.DealSequenceController.Container;
            Assert.Equal(new[]
            {
                "Challenge_Second", "Encounter_TestAlpha", "Encounter_TestBeta", "Equipment_TestSword", "Modifier_TestBlessing",
                "Companion_TestFalcon",
            }, Ids(ring.Cards));
            // The companions are stockpiled (the other decks' pools are not, the dungeon has no stockpiles): the hound
            // waits in the companion deck; the builder's decks are empty.
            Assert.Equal(new[] { "Companion_TestHound" }, Ids(DeckManager.Instance.CompanionDeck.Cards));
            Assert.All(DeckBuilder.Instance.AllModes, a_mode => Assert.Empty(a_mode.Deck.Container.Cards));
        }
    }
}
