using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// The rules a fight rests on: hits against the player's and an enemy's defences, timed buffs that stack and run
    /// out, a death that ends the run in the post state, and the AI's choice of target.
    /// </summary>
    public class CombatTests : EngineTest
    {
        private const BindingFlags k_instance = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        [Fact]
        public void DefencesTakeTheirShareOfAHit()
        {
            // Into the map, where the player's stats are set.
            Random.InitState(9);
            StartGame(Campaign, 720);

            // The player's defence is a percentage, capped at 75; the part of a point it saves carries over to the next
            // hit.
            var hero = new GameObject("Hero");
            hero.SetActive(false);
            PlayerController player = hero.AddComponent<PlayerController>();
            Player.Instance.DefenceTotal.SetOffset(90f);
            Assert.Equal(3f, player.ApplyDefences(10f));
            Assert.Equal(2f, player.ApplyDefences(10f));
            Assert.Equal(3f, player.ApplyDefences(10f));

            // An enemy's defence is taken off each hit, down to one point; a hit under one point passes as it is.
            var enemyObject = new GameObject("Enemy");
            enemyObject.SetActive(false);
            AIController enemy = enemyObject.AddComponent<AIController>();
            typeof(AIController).GetField("m_defence", k_instance).SetValue(enemy, 8);
            Assert.Equal(4f, enemy.ApplyDefences(12f));
            Assert.Equal(1f, enemy.ApplyDefences(5f));
            Assert.Equal(0.5f, enemy.ApplyDefences(0.5f));
        }

        [Fact]
        public void AFightsLevelLoadsFromItsBundleBesideTheCardTableAndIsUnloadedWithoutIt()
        {
            Random.InitState(9);
            StartGame(Campaign, 60);
            Scene level = AssetManager.Instance.Scenes.GetById("Combat_TestLevel");
            UnityEngine.SceneManagement.Scene table = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
            int scenes = UnityEngine.SceneManagement.SceneManager.sceneCount;

            // Held back until its activation is allowed, as the level-in state does once the cards are in the wormhole.
            AssetBundleLoadLevelOperation load = LevelManager.Instance.PreLoadLevelAsync(level, true, false);
            Step(5);
            Assert.Null(LevelManager.Instance.CurrentLevel);
            load.AllowSceneActivation = true;
            Step(5);

            Assert.True(load.IsDone());
            Assert.Equal(100f, LevelManager.Instance.CurrentLevelLoadProgress);
            Assert.Equal(scenes + 1, UnityEngine.SceneManagement.SceneManager.sceneCount);
            Level current = LevelManager.Instance.CurrentLevel;
            Assert.Equal("Combat_TestLevel", current.gameObject.scene.name);
            Assert.Equal(new Vector3(100f, 0f, -4f), current.PlayerSpawn.position);

            // On the way out the level's scene goes, and the card table with it stays.
            UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(LevelManager.Instance.LastLoadedSceneName);
            Step(2);
            Assert.True(current == null);
            Assert.Equal(scenes, UnityEngine.SceneManagement.SceneManager.sceneCount);
            Assert.True(table.isLoaded);
            Assert.NotNull(DeckManager.Instance.EncounterContainer);
            Assert.Same(Game.Instance, Object.FindObjectOfType<Game>());
        }

        [Fact]
        public void TimedBuffsStackAndRunOut()
        {
            Random.InitState(9);
            StartGame(Campaign, 60);

            // The target: a controller with its health.
            var targetObject = new GameObject("Target");
            Controller target = targetObject.AddComponent<Controller>();
            Destroyable destroyable = targetObject.AddComponent<Destroyable>();
            Targetable targetable = targetObject.AddComponent<Targetable>();

            // The source: a controller with a container whose one effect is a buff of one second, which strikes its
            // target as it is put on and posts "elapsed" when it runs out.
            var source = new GameObject("Source");
            source.AddComponent<Controller>();
            source.AddComponent<Targetable>();
            var attack = new GameObject("Attack");
            attack.transform.SetParent(source.transform, false);
            CombatEffectContainer container = attack.AddComponent<CombatEffectContainer>();
            var effects = new GameObject("Effects");
            effects.transform.SetParent(attack.transform, false);
            var buffObject = new GameObject("Buff");
            buffObject.transform.SetParent(effects.transform, false);
            CombatEffectBuffTimed buff = buffObject.AddComponent<CombatEffectBuffTimed>();
            typeof(CombatEffectBuffTimed).GetField("m_elapseEvent", k_instance).SetValue(buff, "elapsed");
            var hitEffects = new GameObject("HitEffects");
            hitEffects.transform.SetParent(buffObject.transform, false);
            new GameObject("Hit").transform.SetParent(hitEffects.transform, false);
            hitEffects.transform.GetChild(0).gameObject.AddComponent<CombatEffectHit>();
            typeof(CombatEffect).GetField("m_effects", k_instance).SetValue(buff, hitEffects.transform);
            typeof(CombatEffectContainer).GetField("m_effects", k_instance).SetValue(container, effects.transform);
            Step(1);

            container.Apply(new CombatTarget(targetable), null);
            Step(30);
            container.Apply(new CombatTarget(targetable), null);

            Assert.Equal(2, target.GetBuffCount(buff));
            Assert.Equal(8f, destroyable.CurrentHealth);
            Assert.Null(target.GetTagTime("elapsed"));

            // The first runs out a second after it was put on, the second half a second later.
            Step(40);
            Assert.Equal(1, target.GetBuffCount(buff));
            Assert.NotNull(target.GetTagTime("elapsed"));
            Step(30);
            Assert.Equal(0, target.GetBuffCount(buff));
            Assert.Equal(8f, destroyable.CurrentHealth);
        }

        [Fact]
        public void ADeathInTheRunShowsTheWoundsMenuAndLosesTheChallenge()
        {
            // The hero is chosen and the first level has begun.
            Random.InitState(9);
            StartGame(Campaign, 2000, Path.Combine(DataFolder, "end.win.input"));
            var states = new List<string>();
            Game.Instance.OnGameStateEntered += a_state => states.Add(a_state.GetType().Name);
            var shown = new List<string>();
            foreach (Menu menu in Object.FindObjectsOfType<Menu>())
            {
                menu.OnTransitionStart += (a_menu, a_showing) =>
                {
                    if (a_showing)
                    {
                        shown.Add(a_menu.name);
                    }
                };
            }

            Player.Instance.Die(PlayerDeathType.Combat);
            // Only the first death counts.
            Player.Instance.Die(PlayerDeathType.Starvation);
            Step(600);
            InControl.InputManager.SetControl(InControl.InputControlType.Action1, 1f);
            Step(1);
            InControl.InputManager.SetControl(InControl.InputControlType.Action1, 0f);
            Step(300);

            Assert.Equal(new[] { "GameState_Post", "GameState_Start", "GameState_ChallengeMap" }, states);
            Assert.Equal(new[] { "DeathWoundsMenu", "PostMenu", "ScoreMenu" }, shown.Take(3));
            Assert.False(GameState_Post.m_deathMenuDelay);
            Assert.Equal(0, ProfileManager.Instance.Profile.ChallengeData.Single().TimesCompleted);
            Assert.Null(ProfileManager.Instance.Profile.SaveData);
        }

        [Fact]
        public void KillAllIsMetOnceEverySpawnerIsBeatenAndEndsTheFightInAWin()
        {
            Random.InitState(9);
            StartGame(Campaign, 60);
            var encounterObject = new GameObject("CombatEncounter");
            CombatEncounter encounter = encounterObject.AddComponent<CombatEncounter>();
            var objective = new CombatObjectiveKillAll();
            encounter.GetData().Objectives.Add(objective);
            var spawners = new List<AISpawner>();
            for (int i = 0; i < 2; i++)
            {
                var spawnerObject = new GameObject("EnemySpawner" + i);
                spawnerObject.SetActive(false);
                spawners.Add(spawnerObject.AddComponent<AISpawnerGoal>());
            }
            encounter.EnemySpawners.AddRange(spawners);
            var won = new List<CombatEncounter>();
            CombatEncounter.CombatEncounterDelegate onComplete = a_encounter => won.Add(a_encounter);
            CombatEncounter.OnComplete += onComplete;
            try
            {
                encounter.Begin();
                Beat(spawners[0]);
                Assert.Empty(won);
                Assert.False(objective.SuccessVar.value);

                // The end is told the frame after the deciding blow.
                Beat(spawners[1]);
                Assert.Empty(won);
                Step(1);
                Assert.Same(encounter, won.Single());
                Assert.True(objective.SuccessVar.value);
                Assert.True(encounter.EncounterCompleteContext.Success);
            }
            finally
            {
                CombatEncounter.OnComplete -= onComplete;
            }
        }

        [Fact]
        public void AnAttackPicksTheEnemyBestInLineAndInReachAStunnedOneFirst()
        {
            Random.InitState(9);
            StartGame(Campaign, 60);
            new GameObject("CombatManager").AddComponent<CombatManager>();
            new GameObject("LOSManager").AddComponent<LOSManager>();
            Targetable hero = Fighter("Hero", TeamType.Player, Vector3.zero);
            Targetable ahead = Fighter("Ahead", TeamType.Enemy, new Vector3(0f, 0f, 3f));
            Targetable aside = Fighter("Aside", TeamType.Enemy, new Vector3(2f, 0f, 1f));
            Fighter("Behind", TeamType.Enemy, new Vector3(0f, 0f, -1f));
            Fighter("Friend", TeamType.Player, new Vector3(0f, 0f, 1f));
            Fighter("Far", TeamType.Enemy, new Vector3(0f, 0f, 6f));

            // Angle counts half as much again as distance: the enemy straight ahead is chosen over the nearer one to
            // the side; the one behind, the friend and the one out of reach never are.
            Assert.Same(ahead, TargetUtils.FindTarget(hero, Vector3.forward, 5f, 90f, false));
            Assert.Same(aside, TargetUtils.FindTarget(hero, Vector3.right, 5f, 90f, false));
            Assert.Null(TargetUtils.FindTarget(hero, Vector3.back, 0.5f, 90f, false));

            // A stunned enemy is preferred by an attack.
            aside.Controller.Stunned = new Disabled { Time = Time.time, Duration = 10f };
            Assert.Same(aside, TargetUtils.FindTarget(hero, Vector3.forward, 5f, 90f, false));
        }

        [Fact]
        public void TheAIChasesTheNearestEnemyInSightAndKeepsItUntilItIsOutOfSightByMoreThanTheHysteresis()
        {
            Random.InitState(9);
            StartGame(Campaign, 60);
            new GameObject("CombatManager").AddComponent<CombatManager>();
            new GameObject("LOSManager").AddComponent<LOSManager>();
            var managerObject = new GameObject("AIManager");
            managerObject.SetActive(false);
            AIManager manager = managerObject.AddComponent<AIManager>();
            typeof(AIManager).GetField("m_normalAIData", k_instance).SetValue(manager, new AIManager.AIManagerData());
            typeof(AIManager).GetField("m_factionAIData", k_instance).SetValue(manager, new AIManager.FactionRadius[0]);
            typeof(AIManager).GetField("m_timers", k_instance).SetValue(manager, new AITimer[0]);
            managerObject.SetActive(true);
            Targetable near = Fighter("Near", TeamType.Player, new Vector3(0f, 0f, 10f), typeof(AITarget));
            Targetable far = Fighter("Far", TeamType.Player, new Vector3(0f, 0f, 12f), typeof(AITarget));
            Fighter("Ally", TeamType.Enemy, new Vector3(0f, 0f, 1f), typeof(AITarget));
            AIController ai = Fighter("AI", TeamType.Enemy, Vector3.zero, typeof(AIController), typeof(Actor), typeof(UnityEngine.AI.NavMeshAgent)).GetComponent<AIController>();
            var tree = new GameObject("ActionTree");
            tree.AddComponent<ActionTree>();
            tree.transform.SetParent(ai.transform, false);
            var chase = new GameObject("Chase");
            chase.AddComponent<ActionChaseAI>();
            chase.transform.SetParent(tree.transform, false);

            // The nearest enemy in sight is taken, the ally never, and the AI walks towards it.
            Step(2);
            Assert.Same(near, ai.Target);
            Assert.Contains(ai, near.AITarget.AI);
            Assert.True(ai.transform.position.z > 0f);

            // Out of sight, but not by more than the hysteresis: it is kept although the other is nearer now.
            near.transform.position = new Vector3(0f, 0f, 19f);
            Step(1);
            Assert.Same(near, ai.Target);

            // Farther: the other one in sight is taken instead.
            near.transform.position = new Vector3(0f, 0f, 25f);
            Step(1);
            Assert.Same(far, ai.Target);
            Assert.DoesNotContain(ai, near.AITarget.AI);
        }

        private static Targetable Fighter(string a_name, TeamType a_team, Vector3 a_position, params System.Type[] a_components)
        {
            var fighter = new GameObject(a_name);
            fighter.SetActive(false);
            fighter.transform.position = a_position;
            if (!a_components.Any(a_type => typeof(Controller).IsAssignableFrom(a_type)))
            {
                fighter.AddComponent<Controller>();
            }
            foreach (System.Type component in a_components)
            {
                fighter.AddComponent(component);
            }
            fighter.AddComponent<Destroyable>();
            Targetable targetable = fighter.AddComponent<Targetable>();
            typeof(Targetable).GetField("m_team", k_instance).SetValue(targetable, a_team);
            fighter.SetActive(true);
            return targetable;
        }

        /// <summary>
        /// The last enemy of a_spawner is beaten: it is complete, and says so.
        /// </summary>
        private static void Beat(AISpawner a_spawner)
        {
            a_spawner.IsComplete = true;
            a_spawner.OnAISpawnerCompleted(a_spawner, null, null);
        }
    }
}
