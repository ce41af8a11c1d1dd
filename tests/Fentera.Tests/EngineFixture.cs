using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Fentera.Tests
{
    /// <summary>
    /// Every test starts from an empty engine with its own data folder.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string m_dataPath = Path.Combine(Path.GetTempPath(), "fentera-tests-" + Guid.NewGuid().ToString("N"));

        protected EngineTest()
        {
            EngineLoop.Reset();
            EngineLoop.Configure(m_dataPath, DataFolder);
        }

        protected static string DataFolder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Data"); }
        }

        /// <summary>
        /// The tests' one-challenge campaign bundles.
        /// </summary>
        protected static string Campaign
        {
            get { return Path.Combine(DataFolder, "campaign"); }
        }

        private static readonly string[] s_deckBuilderOwnedCards =
        {
            "Encounter_TestAlpha", "Encounter_TestBeta", "Encounter_TestGamma", "Equipment_TestSword", "Equipment_TestHelm",
            "Companion_TestHound", "Companion_TestFalcon",
        };

        private static readonly string[] s_deckBuilderOwnedLoadoutCards = { "Modifier_TestBlessing", "Modifier_TestWard" };

        /// <summary>
        /// The profile in slot 0 the deck builder's runs play on: the first challenge completed, the owned cards (three
        /// encounter, two equipment, two companions) in the deck card set and two loadout cards in the loadout card set,
        /// and a_seenCards already seen.
        /// </summary>
        protected void SaveDeckBuilderProfile(params string[] a_seenCards)
        {
            StartGame(Campaign, 60);
            Fentera.Data.ProfileData profile = ProfileManager.Instance.Profile;
            profile.ChallengeData.Add(new Fentera.Data.ChallengeData { Id = "Challenge_First", TimesAttempted = 1, TimesCompleted = 1 });
            profile.DeckCardSetData = new Fentera.Data.CardSetData();
            foreach (string id in s_deckBuilderOwnedCards)
            {
                profile.DeckCardSetData.CardData.Add(new Fentera.Data.CardData { Id = id, InstanceId = id + "-owned" });
            }
            profile.LoadoutCardSetData = new Fentera.Data.CardSetData();
            foreach (string id in s_deckBuilderOwnedLoadoutCards)
            {
                profile.LoadoutCardSetData.CardData.Add(new Fentera.Data.CardData { Id = id, InstanceId = id + "-owned" });
            }
            profile.SeenCards.AddRange(a_seenCards);
            ProfileManager.Instance.SaveAsync();
        }

        /// <summary>
        /// The hits taken while a_run runs: by whom (the boss by its ref), on which frame, how much, and whether it
        /// killed.
        /// </summary>
        protected static List<(string Name, int Frame, float Amount, bool Kill)> Hits(System.Action a_run)
        {
            var hits = new List<(string, int, float, bool)>();
            Destroyable.DamageEventDelegate onDamaged = (a_destroyable, a_damage, a_kill) =>
            {
                AI ai = a_destroyable.GetComponent<AI>();
                string name = ai != null && ai.Ref != null && ai.Ref.Boss ? "Boss" : a_destroyable.name.Replace("(Clone)", string.Empty);
                hits.Add((name, Time.frameCount, a_damage.Amount, a_kill));
            };
            Destroyable.OnDestroyableDamaged += onDamaged;
            try
            {
                a_run();
            }
            finally
            {
                Destroyable.OnDestroyableDamaged -= onDamaged;
            }
            return hits;
        }

        /// <summary>
        /// The frames a start spends on the start screen before GameState_Start: its first button is pressed once the
        /// menu shows. Every input script's frames are moved on by this count.
        /// </summary>
        protected const int k_startScreenFrames = 119;

        /// <summary>
        /// A start as the host makes it, on this test's data folder: the first scene, then the start screen and a_frames
        /// frames with the presses of the input script (when a_inputPath is null, New Game on a new profile and Continue
        /// on a played one). Returns the game states entered.
        /// </summary>
        protected List<string> StartGame(string a_assetsPath, int a_frames, string a_inputPath = null)
        {
            EngineLoop.Reset();
            EngineLoop.Configure(m_dataPath, a_assetsPath);
            // The game's static encounter state, empty in a new process.
            Encounter.EncounterStack.Clear();
            Encounter.QueuedEncounterCards.Clear();
            Encounter.DungeonEncounterHistory.Clear();
            Encounter.LevelEncounterHistory.Clear();
            // Combat effects process, as in a new process until a fight's way out stops them.
            CombatEffect.CanProcess = true;
            // The input's device class, keyboard and mouse in a new process until a gamepad is used.
            typeof(Fentera.InputManager).GetField("s_activeDeviceClass", BindingFlags.Static | BindingFlags.NonPublic)
                .SetValue(null, InControl.InputDeviceClass.KeyboardAndMouse);
            FirstScene.Create();
            var states = new List<string>();
            Game.Instance.OnGameStateEntered += a_state => states.Add(a_state.GetType().Name);
            if (a_inputPath == null)
            {
                a_inputPath = Path.Combine(DataFolder, ProfileUtils.IsNewGame(ProfileManager.Instance.ProfileCollection) ? "newgame.input" : "continue.input");
            }
            Program.Run(k_startScreenFrames + a_frames, a_inputPath);
            return states;
        }

        /// <summary>
        /// What a_run writes to the log.
        /// </summary>
        protected static string Logged(System.Action a_run)
        {
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                a_run();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString().Replace("\r\n", "\n");
        }

        /// <summary>
        /// Each screen of the debug window in a log, in order, as the GUI stand-in prints it.
        /// </summary>
        protected static IEnumerable<string> Screens(string a_log)
        {
            return a_log.Split("\n[").Where(a_message => a_message.StartsWith("Log] GUI window \"Debug\":"));
        }

        protected static void Step(int a_frames)
        {
            for (int i = 0; i < a_frames; i++)
            {
                EngineLoop.Step();
            }
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            if (Directory.Exists(m_dataPath))
            {
                Directory.Delete(m_dataPath, true);
            }
        }
    }
}
