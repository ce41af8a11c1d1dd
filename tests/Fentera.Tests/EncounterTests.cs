using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// Encounter cards met on the dungeon map run their task trees: pages, choices, and the card and stat tasks behind them.
    /// </summary>
    public class EncounterTests : EngineTest
    {
        [Fact]
        public void AnEncounterCardMetOnTheMapRunsItsPageAndTheChosenOptionGivesACard()
        {
            Random.InitState(9);
            List<string> states = StartGame(Campaign, 3400, Path.Combine(DataFolder, "encounter.input"));

            Assert.Equal(new[] { "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Intro", "GameState_Map" }, states);
            Assert.Null(Encounter.Instance);
            MapLayoutSlot slot = Map.Instance.MapLayout.GetSlot(1f, 0f);
            Assert.Same(slot, Map.Instance.PlayerCounter.CurrentSlot);
            EncounterCard card = Assert.IsType<EncounterCard>(slot.TopCard);
            Assert.Equal("Encounter_TestPage", card.CardData.Id);
            Assert.True(card.Complete);
            Assert.Equal(1, Encounter.EncounterHistory["Encounter_TestPage"]);
            Assert.Equal(new[] { "Encounter_TestAdded" }, DeckManager.Instance.EncounterDeck.Cards.Select(a_card => a_card.CardData.Id));
            // The gold option was not chosen: what there is came with the level's beginning (DungeonMapTests).
            Assert.Equal(1, Player.Instance.Gold.Get());
        }
    }
}
