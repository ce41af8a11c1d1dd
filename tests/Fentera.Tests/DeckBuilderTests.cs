using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fentera.Data;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// The deck builder as a player reaches it from the challenge map: a profile that has completed the first challenge
    /// and owns three encounter cards (one common, two platinum), two equipment cards, two loadout cards and two companions
    /// builds the decks of the second challenge, whose dungeon takes two encounters, at most one of them platinum, one
    /// equipment card, one loadout card and one companion. The presses are the input script Data/deckbuilder.input.
    /// </summary>
    public class DeckBuilderTests : EngineTest
    {
        private string InputPath
        {
            get { return Path.Combine(DataFolder, "deckbuilder.input"); }
        }

        private static CardContainer Browser(string a_mode, string a_browser)
        {
            return DeckBuilder.Instance.BrowserSelectableGroup.transform.Find(a_mode + "/" + a_browser).GetComponent<CardContainer>();
        }

        private static IEnumerable<string> Ids(IEnumerable<Card> a_cards)
        {
            return a_cards.Select(a_card => a_card.CardData.Id);
        }

        private static IEnumerable<string> Ids(IEnumerable<CardData> a_cards)
        {
            return a_cards.Select(a_card => a_card.Id);
        }

        [Fact]
        public void TheDecksAreBuiltWithinTheirLimitsAndSavedWithTheChallenge()
        {
            SaveDeckBuilderProfile();

            List<string> states = StartGame(Campaign, 1300, InputPath);

            Assert.Equal(new[] { "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Attract", "GameState_ChallengeMap" }, states);
            Assert.IsType<DeckBuilderState_Back>(DeckBuilder.Instance.GetComponent<DeckBuilderStateMachine>().ActiveState);
            // The second platinum card was refused by the rarity limit, the last encounter, equipment and loadout cards
            // by the decks' limits.
            ChallengeData saved = ProfileUtils.LoadPlayerProfile(ProfileUtils.ReadProfileCollectionData(File.ReadAllBytes(ProfileUtils.GetPlayerProfilePath(Game.Platform.None))), 0)
                .ChallengeData.Single(a_data => a_data.Id == "Challenge_Second");
            Assert.Equal(new[] { "Encounter_TestBeta", "Encounter_TestAlpha" }, Ids(saved.PlayerDeckData.EncounterCardData));
            Assert.Equal(new[] { "Equipment_TestSword" }, Ids(saved.PlayerDeckData.EquipmentCardData));
            Assert.Equal(new[] { "Modifier_TestBlessing" }, Ids(saved.PlayerDeckData.LoadoutCardData));
            // The companion deck takes one: the second chosen replaced the first.
            Assert.Equal(new[] { "Companion_TestFalcon" }, Ids(saved.PlayerDeckData.CompanionCardData));
            Assert.Equal(new[] { "Encounter_TestBeta-owned", "Encounter_TestAlpha-owned" }, saved.PlayerDeckData.EncounterCardData.Select(a_card => a_card.InstanceId));
        }

        [Fact]
        public void ADeckTakesCardsUpToItsLimitAndItsRarityRules()
        {
            SaveDeckBuilderProfile();
            // Up to the encounter deck's build, its collection in the browser.
            StartGame(Campaign, 630, InputPath);

            DeckBuilderMode encounters = DeckBuilder.Instance.ActiveMode;
            Assert.IsType<EncounterDeckBuilderMode>(encounters);
            Assert.Equal(2, encounters.CardLimit);
            Card alpha = encounters.CardPool.Single(a_card => a_card.CardData.Id == "Encounter_TestAlpha");
            Card beta = encounters.CardPool.Single(a_card => a_card.CardData.Id == "Encounter_TestBeta");
            Card gamma = encounters.CardPool.Single(a_card => a_card.CardData.Id == "Encounter_TestGamma");
            List<Dungeon.CardRarityRule> rules = encounters.RarityRules.ToList();

            Assert.Null(PlayerDeckUtils.CheckRequirements(gamma, new List<CardData>(), rules));
            Assert.Null(PlayerDeckUtils.CheckRequirements(alpha, new List<CardData> { beta.CardData }, rules));
            Assert.IsType<DeckRarityLimit>(PlayerDeckUtils.CheckRequirements(gamma, new List<CardData> { beta.CardData }, rules));

            // A deck short of its limit is ready only with every card of the pool in it; a full one needs only its
            // rarity rules.
            Assert.True(encounters.IsInsufficient);
            Assert.False(encounters.IsReady);
            encounters.Source.Add(beta.CardData);
            encounters.Source.Add(gamma.CardData);
            Assert.False(encounters.IsInsufficient);
            Assert.False(encounters.MeetsRarityRules());
            Assert.False(encounters.IsReady);
            encounters.Source.Remove(gamma.CardData);
            encounters.Source.Add(alpha.CardData);
            Assert.True(encounters.IsReady);

            var limited = new Dungeon.CardRarityRule { Rarity = CardRarity.Platinum, Requirement = Dungeon.RarityType.Limited, Limit = 2 };
            var required = new Dungeon.CardRarityRule { Rarity = CardRarity.Platinum, Requirement = Dungeon.RarityType.Required, Limit = 2 };
            var off = new Dungeon.CardRarityRule { Rarity = CardRarity.Platinum, Requirement = Dungeon.RarityType.Required, Limit = -1 };
            Assert.Equal(new[] { true, true, false }, new[] { 1, 2, 3 }.Select(a_count => DeckBuilderMode.ValidateRarityRule(limited, a_count)));
            Assert.Equal(new[] { false, true, false }, new[] { 1, 2, 3 }.Select(a_count => DeckBuilderMode.ValidateRarityRule(required, a_count)));
            Assert.True(DeckBuilderMode.ValidateRarityRule(off, 5));
        }

        [Fact]
        public void TheCollectionIsSortedNewFirstThenPlatinumAndTheNewFilterShowsOnlyUnseenCards()
        {
            SaveDeckBuilderProfile("Encounter_TestBeta");
            StartGame(Campaign, 630, InputPath);

            DeckBuilderMode encounters = DeckBuilder.Instance.ActiveMode;
            CardContainer collection = Browser("Encounters", "CardSetBrowser");
            Assert.Equal(new[] { "Encounter_TestGamma", "Encounter_TestAlpha", "Encounter_TestBeta" }, Ids(collection.Cards));

            // The encounter filters: "All" holding itself and "New", with no token card in the pool.
            List<DeckBuilderFilter> filters = encounters.GetFilters(encounters.CardPool).ToList();
            Assert.Single(filters);
            Assert.Equal(2, filters[0].SubFilters.Count);
            DeckBuilderFilter newFilter = filters[0].SubFilters[1];
            Assert.IsType<DeckBuilderNewFilter>(newFilter);

            encounters.PopulatePlayerCardSet(new List<DeckBuilderFilter> { newFilter });
            Step(2);
            Assert.Equal(new[] { "Encounter_TestGamma", "Encounter_TestAlpha" }, Ids(collection.Cards));
            Assert.Equal(new[] { "Encounter_TestBeta" }, Ids(encounters.Deck.CardPoolContainer.Cards));

            encounters.PopulatePlayerCardSet(null);
            Step(2);
            Assert.Equal(new[] { "Encounter_TestGamma", "Encounter_TestAlpha", "Encounter_TestBeta" }, Ids(collection.Cards));
        }
    }
}
