using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// The dungeon map: dealt from the challenge's decks and layout, walked slot by slot, eaten through, left by its exit
    /// and ended by its end card.
    /// </summary>
    public class DungeonMapTests : EngineTest
    {
        /// <summary>
        /// Frames of dungeon.input that take the first run to its map, focused, before the first move.
        /// </summary>
        private const int k_framesToMap = 2290;

        private static string DungeonInput
        {
            get { return Path.Combine(DataFolder, "dungeon.input"); }
        }

        [Fact]
        public void TheFirstRunWalksTheTwoLevelDungeonToItsEnd()
        {
            Random.InitState(9);
            List<string> states = StartGame(Campaign, 6300, DungeonInput);

            Assert.Equal(new[] { "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Intro", "GameState_Map", "GameState_Post" }, states);
            Assert.Equal(Challenge.StatusType.Success, Challenge.Instance.Status);
            Assert.Equal(1, Challenge.Instance.Dungeon.LevelIndex);
            Assert.Equal(new Vector2(2f, 0f), Map.Instance.PlayerCounter.CurrentSlot.GridPosition);
            Assert.Equal("Encounter_TestEnd", Map.Instance.PlayerCounter.CurrentSlot.TopCard.CardData.Id);
            // Five moves on three days' food: the last two, on level 1, starve.
            Assert.Equal(0, Player.Instance.Food.Get());
            Assert.Equal(100f + 2 * Challenge.Instance.HealthFromStarving, Player.Instance.Health.Get());
            // Each level's beginning is answered by the challenge card's two listeners in their order, doubling the gold
            // and then adding one: 0 becomes 1 on level 0, and 1 + 5 won becomes 13 on level 1 (the other order would
            // give 2 and 14).
            Assert.Equal(13, Player.Instance.Gold.Get());
            Assert.Equal(new[] { "Encounter_TestAdded" }, DeckManager.Instance.EncounterDeck.Cards.Select(a_card => a_card.CardData.Id));
            // The encounter histories: the profile's and the dungeon's keep every visit (the one page met on two cards),
            // the level's only those since the last level was dealt.
            Assert.Equal(2, Encounter.EncounterHistory["Encounter_TestPage"]);
            Assert.Equal(new[] { 2, 1, 1 }, new[] { "Encounter_TestPage", "Encounter_TestExit", "Encounter_TestEnd" }.Select(a_id => Encounter.DungeonEncounterHistory[a_id]));
            Assert.Equal(new[] { "Shop_Test", "Encounter_TestEnd" }, Encounter.LevelEncounterHistory.Keys);
        }

        [Fact]
        public void TheMapIsDealtFromTheLayoutAndTheDecksAndOnlyANeighbourCanBeMovedTo()
        {
            Random.InitState(9);
            StartGame(Campaign, k_framesToMap, DungeonInput);

            MapLayout layout = Map.Instance.MapLayout;
            Assert.Equal(new[] { "Encounter_Entrance", "Encounter_TestPage", "Encounter_TestDeck", "Encounter_TestExit", "Minigame_TestEncounter" },
                layout.Slots.OrderBy(a_slot => a_slot.GridPosition.y).ThenBy(a_slot => a_slot.GridPosition.x).Select(a_slot => a_slot.TopCard.CardData.Id));
            Assert.Same(layout.Entry, Map.Instance.PlayerCounter.CurrentSlot);
            Assert.Equal(new Vector2(3f, 0f), layout.ExitSlot.GridPosition);
            EncounterCard exit = (EncounterCard)layout.ExitSlot.TopCard;
            Assert.True(exit.IsAdvancementCard);
            Assert.Equal("CardMark_Dealer", exit.Mark.AssetId);
            Assert.Equal("CardMark_Dealer", layout.Entry.TopCard.Mark.AssetId);
            Assert.Empty(DeckManager.Instance.EncounterDeck.Cards);
            Assert.All(layout.Slots, a_slot => Assert.False(((EncounterCard)a_slot.TopCard).Revealed));

            Assert.Equal(new[] { new Vector2(1f, 0f) }, layout.Slots.Where(a_slot => a_slot.CanMoveTo).Select(a_slot => a_slot.GridPosition));
            MapLayoutSlot farSlot = layout.GetSlot(3f, 0f);
            Assert.False(UISelection.TryHover(farSlot.Selectable));
            Assert.False(UISelection.TrySelect(farSlot.Selectable));
            Step(60);
            Assert.Same(layout.Entry, Map.Instance.PlayerCounter.CurrentSlot);
            Assert.Equal(3, Player.Instance.Food.Get());

            MapLayoutSlot nextSlot = layout.GetSlot(1f, 0f);
            Assert.True(UISelection.TryHover(nextSlot.Selectable));
            Assert.True(UISelection.TrySelect(nextSlot.Selectable));
            Step(120);
            Assert.Same(nextSlot, Map.Instance.PlayerCounter.CurrentSlot);
            Assert.Equal(2, Player.Instance.Food.Get());
            // The card met is revealed as its encounter begins; the others stay face down.
            EncounterCard met = Assert.IsType<EncounterCard>(Encounter.Instance.Card);
            Assert.Equal("Encounter_TestPage", met.CardData.Id);
            Assert.True(met.Revealed);
            Assert.False(((EncounterCard)layout.GetSlot(2f, 0f).TopCard).Revealed);

            // While the encounter runs the map refuses every move.
            Assert.False(UISelection.TryHover(layout.Entry.Selectable));
            Assert.False(UISelection.TrySelect(layout.Entry.Selectable));
        }

        [Fact]
        public void TheLevelsBeginningIsAnsweredByTheChallengeCardsListenersOneAfterTheOtherInTheirOrder()
        {
            Random.InitState(9);
            StartGame(Campaign, k_framesToMap, DungeonInput);

            // Doubled, then one added: 0 × 2 + 1. Had the second listener run first, or both at once, there would be 2.
            Assert.Equal(1, Player.Instance.Gold.Get());
            // The card whose listeners answered is back in the player's hand once the event is processed.
            Assert.Same(DeckManager.Instance.PlayerChallengeHand, Challenge.Instance.Card.Container);
            Assert.Null(Fentera.EventManager.Instance.GetComponentInChildren<Fentera.CardEventBeginDungeonLevel>(true).ProcessQueue);
        }

        [Fact]
        public void AMoveWithNoFoodLeftCostsTheChallengesStarvingHealth()
        {
            Random.InitState(9);
            StartGame(Campaign, k_framesToMap, DungeonInput);
            Player.Instance.Food.Set(0);
            float health = Player.Instance.Health.Get();

            MapLayoutSlot nextSlot = Map.Instance.MapLayout.GetSlot(1f, 0f);
            UISelection.TryHover(nextSlot.Selectable);
            UISelection.TrySelect(nextSlot.Selectable);
            Step(120);

            Assert.Same(nextSlot, Map.Instance.PlayerCounter.CurrentSlot);
            Assert.Equal(0, Player.Instance.Food.Get());
            Assert.Equal(health + Challenge.Instance.HealthFromStarving, Player.Instance.Health.Get());
        }

        [Fact]
        public void AStepBetweenMealsEatsNothingAndStillEndsTheMove()
        {
            Random.InitState(9);
            StartGame(Campaign, k_framesToMap, DungeonInput);
            // The hero eats every second step, so the first eats nothing.
            typeof(Challenge).GetField("m_eatRate", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(Challenge.Instance, new NodeCanvas.Framework.BBParameter<int>(2));

            MapLayoutSlot nextSlot = Map.Instance.MapLayout.GetSlot(1f, 0f);
            UISelection.TryHover(nextSlot.Selectable);
            UISelection.TrySelect(nextSlot.Selectable);
            Step(120);

            Assert.Same(nextSlot, Map.Instance.PlayerCounter.CurrentSlot);
            Assert.Equal(3, Player.Instance.Food.Get());
            Assert.Equal("Encounter_TestPage", Encounter.Instance.Card.CardData.Id);
        }
    }
}
