/*
 * Loads encounter prefabs from the asset bundles after a short StartGame and walks their task
 * trees node by node, checking the tasks, card links and variable strings read from JSON. The last
 * test plays encounter.input to gain a card, then compares the live deck and blackboard with the
 * profile file on disk and with a restarted game. That test relies on Random.InitState(9) together
 * with the input script, so that each run meets the same map and makes the same choices.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fentera.Data;
using NodeCanvas.Framework;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// The encounters' task trees in the tests' bundles read from their JSON through the game's own converters, and what
    /// the game saves of a run (its cards, the encounters' global blackboards) read back the same.
    /// </summary>
    public class ContentSerializationTests : EngineTest
    {
        [Fact]
        public void AnEncountersTaskTreeIsReadFromItsJsonWithItsCardLinksAndVariableStrings()
        {
            StartGame(Campaign, 60);

            GameObject prefab = AssetBundleManager.Instance.LoadAsset<GameObject>("encounters:Encounter_TestPage");
            EncounterTree tree = prefab.GetComponent<Encounter>().behaviour;

            // The tree's first node is the page itself.
            PageNode page = Assert.IsType<PageNode>(tree.primeNode);
            Assert.Equal("page", page.Page.ContentList.Single().Key);
            Assert.Equal(new[] { "gold", "card" }, page.Page.Options.Select(a_option => a_option.Content.Key));
            // The option's text is looked up through the prefab's StringLibrary by its key.
            Assert.Equal("Test option: card", page.Page.Options[1].Content.GetValue(prefab.GetComponent<StringLibrary>()));
            // Each option has one connection, in option order: index 0 for gold, index 1 for the
            // card.
            Assert.Equal(2, page.outConnections.Count);

            // The cast throws if the connected node is not an ActionNode, failing the test.
            SetGoldTask gold = Assert.IsType<SetGoldTask>(((ActionNode)page.outConnections[0].targetNode).Action);
            Assert.Equal(ParadoxNotion.OperationMethod.Add, gold.Operation);
            // Worked through: the gold option adds 5 to the current gold.
            Assert.Equal(5, gold.valueB.value);
            ActionList cardActions = Assert.IsType<ActionList>(((ActionNode)page.outConnections[1].targetNode).Action);
            // The clamp's variable is named by its blackboard, a slash, and the variable name.
            Assert.Equal("EncounterBB_Test/given", Assert.IsType<ClampIntTask>(cardActions.actions[1]).m_value.name);
            AddToDeckTask addCard = Assert.IsType<AddToDeckTask>(cardActions.actions[0]);
            // Resolve turns the stored card link into the Card component of the linked prefab.
            Card card = addCard.m_cardPrefabs.Single().Resolve();
            Assert.IsType<EncounterCard>(card);
            Assert.Equal("Encounter_TestAdded", card.CardData.Id);
        }

        [Fact]
        public void AVariableStringReadFromItsJsonShowsTheBlackboardVariableItIsPairedWith()
        {
            StartGame(Campaign, 60);

            GameObject prefab = AssetBundleManager.Instance.LoadAsset<GameObject>("encounters:Shop_Test");
            EncounterTree tree = prefab.GetComponent<Encounter>().behaviour;
            VariableString text = tree.GetAllNodesOfType<PageNode>().Single().Page.ContentList.Single();

            // One placeholder in the text gives one pair.
            VariableString.PairContainer pair = text.PairContainers.Single();
            Assert.Equal("given", pair.Pair.Key);
            Assert.IsType<VariableString.Pair<int>>(pair.Pair);
            Assert.Equal("EncounterBB_Test/given", pair.Pair.Variable.name);
            StringLibrary library = prefab.GetComponent<StringLibrary>();
            // Worked through: "given" reads 0 at first; after the global blackboard sets it to 2,
            // the same string shows 2, so the pair reads the variable at each GetValue call.
            Assert.Equal("Test shop, cards given: 0", text.GetValue(library));
            GlobalBlackboardManager.Instance.EncounterBlackboards["EncounterBB_Test"].SetValue("given", 2);
            Assert.Equal("Test shop, cards given: 2", text.GetValue(library));
        }

        [Fact]
        public void TheRunsCardsAndBlackboardsAreSavedAndReadBackWhenTheRunIsContinued()
        {
            Random.InitState(9);
            // 3400 frames of the script take the run through the encounter that gives the card.
            StartGame(Campaign, 3400, Path.Combine(DataFolder, "encounter.input"));
            // Single asserts that the encounter deck holds exactly one card.
            string addedInstance = DeckManager.Instance.EncounterDeck.Cards.Single().CardData.InstanceId;
            // The option that gave the card also marked it on the encounters' global blackboard.
            Assert.Equal(1, GlobalBlackboardManager.Instance.EncounterBlackboards["EncounterBB_Test"].GetValue<int>("given"));

            // Reads the profile from the file on disk for platform None, slot 0, so only what was
            // actually written is checked.
            SaveData saved = ProfileUtils.LoadPlayerProfile(ProfileUtils.ReadProfileCollectionData(File.ReadAllBytes(ProfileUtils.GetPlayerProfilePath(Game.Platform.None))), 0).SaveData;
            Assert.Equal(new[] { addedInstance }, saved.DeckData.EncounterDeck.Select(a_data => a_data.InstanceId));
            Assert.True(saved.EncounterBlackboardData.ContainsKey("EncounterBB_Test"));

            // With a saved run in the profile, the restart goes straight to the map, skipping the
            // attract screen and the intro.
            List<string> states = StartGame(Campaign, 120);

            Assert.Equal(new[] { "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Map" }, states);
            CardData added = DeckManager.Instance.EncounterDeck.Cards.Single().CardData;
            Assert.Equal("Encounter_TestAdded", added.Id);
            Assert.Equal(addedInstance, added.InstanceId);
            Assert.Equal(1, GlobalBlackboardManager.Instance.EncounterBlackboards["EncounterBB_Test"].GetValue<int>("given"));
            // The slot at grid (1, 0) is the encounter already met; the player stands on it and
            // its card is marked complete.
            MapLayoutSlot met = Map.Instance.MapLayout.GetSlot(1f, 0f);
            Assert.Same(met, Map.Instance.PlayerCounter.CurrentSlot);
            Assert.True(((EncounterCard)met.TopCard).Complete);
            // Sorting by y and then x lists the slots row by row.
            Assert.Equal(new[] { "Encounter_Entrance", "Encounter_TestPage", "Encounter_TestDeck", "Encounter_TestExit", "Minigame_TestEncounter" },
                Map.Instance.MapLayout.Slots.OrderBy(a_slot => a_slot.GridPosition.y).ThenBy(a_slot => a_slot.GridPosition.x).Select(a_slot => a_slot.TopCard.CardData.Id));
        }
    }
}
