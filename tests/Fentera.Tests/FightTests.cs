using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// A fight met on the map: the minigames' page offers one, its level is loaded beside the card table, the hero
    /// attacks and the enemy dies, or the hero does nothing and the level's trap kills them; another offers a fight with
    /// an enemy that closes in and attacks, whose attacks the hero dodges and counters.
    /// </summary>
    public class FightTests : EngineTest
    {
        /// <summary>
        /// A hit taken in the fight: by whom, on which frame, how much, and whether it killed.
        /// </summary>
        [Fact]
        public void TheFightIsWonWithTheAttackButtonAndItsRewardReachesTheCardGame()
        {
            Random.InitState(2);
            List<(string Name, int Frame, float Amount, bool Kill)> hits = null;
            List<string> states = null;
            string log = Logged(() => hits = Hits(() => states = StartGame(Campaign, 5700, Path.Combine(DataFolder, "combat.input"))));

            // The sword is taken from the zoom (a press before it arrives takes nothing), the level is loaded, played,
            // paused and resumed, and left for the map.
            Assert.Single(log.Split('\n'), a_line => a_line.Contains("Equipping Combat_TestSword"));
            Assert.Equal(new[] { "GameState_Level_In", "GameState_Level_Play", "GameState_Level_Pause", "GameState_Level_Play", "GameState_Level_Out", "GameState_Map" },
                states.SkipWhile(a_state => a_state != "GameState_Level_In"));

            // Three attacks strike the enemy for a point each, the third kills it: the one pressed while paused strikes
            // only once play goes on, and while paused the trap does not strike either.
            List<(string Name, int Frame, float Amount, bool Kill)> enemyHits = hits.Where(a_hit => a_hit.Name == "AI_TestEnemy").ToList();
            Assert.Equal(new[] { 1f, 1f, 1f }, enemyHits.Select(a_hit => a_hit.Amount));
            Assert.Equal(new[] { false, false, true }, enemyHits.Select(a_hit => a_hit.Kill));
            Assert.DoesNotContain(hits, a_hit => a_hit.Frame > k_startScreenFrames + 4841 && a_hit.Frame < k_startScreenFrames + 4961);

            // The trap struck the hero; what is left of their health is the card game's again.
            List<(string Name, int Frame, float Amount, bool Kill)> heroHits = hits.Where(a_hit => a_hit.Name == "Player_Test").ToList();
            Assert.NotEmpty(heroHits);
            Assert.All(heroHits, a_hit => Assert.Equal(20f, a_hit.Amount));
            Assert.Equal(100f - 20f * heroHits.Count, Player.Instance.Health.Get());

            // The fight is won: the encounter's next node gives its seven gold (one to start, five from the first page),
            // and the level's scene is gone while the card table and the run stay.
            Assert.Contains("GameAnalytics design event: Combat:Minigame_TestEncounter:Success", log);
            Assert.Contains("Completed Encounter Minigame_TestEncounter", log);
            Assert.Equal(13, Player.Instance.Gold.Get());
            Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Combat_TestLevel").IsValid());
            Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Main").isLoaded);
            Assert.NotNull(Challenge.Instance);
            Assert.Null(PlayerController.Instance);
            Assert.Null(CombatEncounter.Instance);
        }

        [Fact]
        public void TheHeroWhoDoesNothingIsKilledByTheTrapAndTheRunEnds()
        {
            Random.InitState(2);
            List<(string Name, int Frame, float Amount, bool Kill)> hits = null;
            List<string> states = null;
            string log = Logged(() => hits = Hits(() => states = StartGame(Campaign, 5700, Path.Combine(DataFolder, "combat.death.input"))));

            // Five strikes of the trap, three seconds apart, kill the hero; the enemy is never struck.
            Assert.Equal(5, hits.Count);
            Assert.All(hits, a_hit => Assert.Equal("Player_Test", a_hit.Name));
            Assert.Equal(new[] { false, false, false, false, true }, hits.Select(a_hit => a_hit.Kill));
            Assert.All(hits.Skip(1).Zip(hits, (a_next, a_hit) => a_next.Frame - a_hit.Frame), a_frames => Assert.Equal(3, Mathf.RoundToInt(a_frames / 60f)));

            // The fight is lost and the death goes where the code sends it: out of the level to the end of the run.
            Assert.Equal(new[] { "GameState_Level_In", "GameState_Level_Play", "GameState_Level_Out", "GameState_Post" },
                states.SkipWhile(a_state => a_state != "GameState_Level_In"));
            Assert.Contains("GameAnalytics design event: Combat:Minigame_TestEncounter:Failure", log);
            Assert.Equal(0f, Player.Instance.Health.Get());
            Assert.DoesNotContain("Exception", log);
        }

        [Fact]
        public void TheBruteClosesInAndAttacksItsAttacksAreDodgedAndCounteredAndItIsBeaten()
        {
            Random.InitState(36);
            List<(string Name, int Frame, float Amount, bool Kill)> hits = null;
            List<string> states = null;
            string log = Logged(() => hits = Hits(() => states = StartGame(Campaign, 5700, Path.Combine(DataFolder, "combat.ai.input"))));

            // The brute walks to the hero and its first attack lands for ten; the second is dodged and the third
            // countered, so no other lands, while the trap strikes for its twenty.
            List<(string Name, int Frame, float Amount, bool Kill)> heroHits = hits.Where(a_hit => a_hit.Name == "Player_Test").ToList();
            Assert.Equal(10f, heroHits.First().Amount);
            Assert.Single(heroHits, a_hit => a_hit.Amount == 10f);
            Assert.All(heroHits.Skip(1), a_hit => Assert.Equal(20f, a_hit.Amount));

            // The counter attack strikes the brute for two, the next attack kills it, and the fight is won.
            Assert.Equal(new[] { (2f, false), (1f, true) }, hits.Where(a_hit => a_hit.Name == "AI_TestBrute").Select(a_hit => (a_hit.Amount, a_hit.Kill)));
            Assert.Equal(new[] { "GameState_Level_In", "GameState_Level_Play", "GameState_Level_Out", "GameState_Map" },
                states.SkipWhile(a_state => a_state != "GameState_Level_In"));
            Assert.Contains("Completed Encounter Minigame_TestEncounter", log);
            Assert.Equal(100f - heroHits.Sum(a_hit => a_hit.Amount), Player.Instance.Health.Get());
        }

        [Fact]
        public void TheCardTableIsUnloadedBesideALevelOnlyWhenItCameFromItsBundle()
        {
            Random.InitState(9);
            StartGame(Campaign, 60);
            FieldInfo cardTableScene = typeof(CardTableLoader).GetField("m_cardTableScene", BindingFlags.Instance | BindingFlags.NonPublic);

            // The host's card table is in the first scene, with the game's own objects: it stays.
            UnLoad();
            Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Main").isLoaded);
            Assert.NotNull(DeckManager.Instance.EncounterContainer);

            // A card table loaded from its bundle goes.
            Scene table = ScriptableObject.CreateInstance<Scene>();
            typeof(Scene).GetField("m_sceneReference", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(table, "levels:Combat_TestLevel.unity");
            LevelManager.Instance.PreLoadLevelAsync(table, true, true);
            Step(5);
            Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Combat_TestLevel").isLoaded);
            cardTableScene.SetValue(CardTableLoader.Instance, table);
            UnLoad();
            Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Combat_TestLevel").IsValid());
            Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Main").isLoaded);
        }

        /// <summary>
        /// Runs the card table loader's unload to its end, a frame a step.
        /// </summary>
        private static void UnLoad()
        {
            IEnumerator unload = CardTableLoader.Instance.UnLoad(false);
            while (unload.MoveNext())
            {
                Step(1);
            }
        }
    }
}
