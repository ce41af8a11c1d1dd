using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Fentera.UI;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// The debug menu: its window opened from the program's start, and the rules of the values and methods that the
    /// Debug* attributes list in it. The screen the window is drawn on is read from the log, where the GUI stand-in
    /// prints it.
    /// </summary>
    public class DebugTests : EngineTest, IDisposable
    {
        private const BindingFlags k_static = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        [Fact]
        public void TheMenuRunsACheatInARunningChallengeAndKeepsTheValuesItsAttributesSave()
        {
            // The hero choice under the menu, which takes the same keys, starts on a random hero.
            UnityEngine.Random.InitState(13);
            string firstRun = Logged(() => StartGame(Campaign, 1300, Path.Combine(DataFolder, "debug.input")));

            Assert.Contains("*Achievements*  Addons  Cards  Challenges  Cheats  Combat  Customisation  Environment  Experiments  Graphics  Options", firstRun);
            Assert.Contains("[Log] Equipping Equipment_Weapon", firstRun);
            Assert.Equal("Equipment_Weapon", Inventory.GetEquippedCard(Player.Instance.InventoryData, Equipment.EquipmentType.Weapon).CardData.Id);
            Assert.Equal(1, PlayerPrefs.GetInt("DebugMenu_Cheats.FreeRoam"));
            Assert.Equal(2, PlayerPrefs.GetInt("DebugMenu_Cheats.D100"));
            Assert.False(PlayerPrefs.HasKey("DebugMenu_Graphics.DebugLightOverdraw"));

            // A new process starts from the values as they are declared.
            ClearDebugValues();
            string secondRun = Logged(() => StartGame(Campaign, 700, Path.Combine(DataFolder, "debug.reopen.input")));
            // The run the first saved with the weapon is continued.
            Assert.Contains("[Log] Equipping Equipment_Weapon", secondRun);

            string cheats = Screens(secondRun).Last(a_screen => a_screen.Contains("*Cheats*"));
            Assert.Contains("(x) Free Roam", cheats);
            Assert.Contains("|2|  D100", cheats);
            Assert.Contains("( ) Light Overdraw", Screens(secondRun).Last(a_screen => a_screen.Contains("*Graphics*")));

            // Write Origin Data, run twice: the second finds the origin written and does nothing.
            Assert.True(ProfileManager.Instance.Profile.CustomisationData.EthnicitySet);
            Assert.Single(secondRun.Split('\n'), a_line => a_line.Contains("Customisation:Origin:Set"));
        }

        [Fact]
        public void RangesBoundSteppedSetAndLoadedValues()
        {
            DebugValue d100 = Value(typeof(DebugMenu_Cheats), "D100");
            d100.StepDown();
            Assert.Equal(0, d100.Value);
            d100.Value = 150;
            Assert.Equal(100, d100.Value);
            d100.StepUp();
            Assert.Equal(100, d100.Value);

            // A range of one value holds it there.
            DebugValue sigil = Value(typeof(DebugMenu_Customisation), "PlayerSigil");
            sigil.StepUp();
            Assert.Equal(0, sigil.Value);

            // Without a range a value steps by one either way.
            DebugValue finisher = Value(typeof(DebugMenu_Combat), "ProneFinisherVariant");
            finisher.StepDown();
            Assert.Equal(-1, finisher.Value);

            PlayerPrefs.SetInt("DebugMenu_Cheats.D100", 500);
            DebugMenu_Cheats.D100 = 0;
            Assert.Equal(100, Value(typeof(DebugMenu_Cheats), "D100").Value);
        }

        [Fact]
        public void ValuesMarkedNotToBeSavedAreNeitherSavedNorLoaded()
        {
            Value(typeof(DebugMenu_Graphics), "DebugLightOverdraw").Value = true;
            Assert.False(PlayerPrefs.HasKey("DebugMenu_Graphics.DebugLightOverdraw"));
            Value(typeof(DebugMenu_Cheats), "FreeRoam").Value = true;
            Assert.Equal(1, PlayerPrefs.GetInt("DebugMenu_Cheats.FreeRoam"));

            PlayerPrefs.SetInt("DebugMenu_Graphics.DebugLightOverdraw", 1);
            ClearDebugValues();
            Assert.Equal(false, Value(typeof(DebugMenu_Graphics), "DebugLightOverdraw").Value);
            Assert.Equal(true, Value(typeof(DebugMenu_Cheats), "FreeRoam").Value);
        }

        [Fact]
        public void MethodsAreListedUnderTheirOwnCategoryElseTheirTypes()
        {
            var window = new DebugCategoryWindow();
            window.Initialize();
            window.OnSelected();

            // From the first category, Achievements, Left wraps round to the last.
            window.HandleInput(DebugGUIInputAction.Left);
            string options = Show(window);
            window.HandleInput(DebugGUIInputAction.Left);
            window.HandleInput(DebugGUIInputAction.Left);
            string experiments = Show(window);
            window.HandleInput(DebugGUIInputAction.Left);
            string environment = Show(window);

            // GarbageCollectionManager's switches are in its Options, its methods in their own Experiments, after the
            // values of the category.
            Assert.Contains("( ) Enable GC Debug", options);
            Assert.DoesNotContain("[Invoke GC]", options);
            Assert.Equal(new[] { "( ) Disables fog completely", "[Grow Mono Heap 50MB]", "[Grow Mono Heap 100MB]", "[Grow Mono Heap 200MB]", "[Invoke GC]" },
                Rows(experiments).Skip(1).Select(a_row => a_row.Split("  ")[0]));
            Assert.Equal(13, Rows(environment).Count(a_row => a_row.StartsWith("[")));
            Assert.Contains("*Environment*", environment);
        }

        /// <summary>
        /// A DebugValue over a static property of the game's, as the debug window makes one.
        /// </summary>
        private static DebugValue Value(Type a_type, string a_property)
        {
            PropertyInfo property = a_type.GetProperty(a_property, k_static);
            Fentera.DebugAttribute attribute = DebugManager.GetAttribute<Fentera.DebugAttribute>(property);
            return new DebugValue(attribute.Name, attribute.Description, attribute.HotKeys, property);
        }

        /// <summary>
        /// The values these tests change back to their declared values, as a new process has them. The cards page
        /// keeps the entries it built the first time it was shown in map play, with the cards of that run.
        /// </summary>
        private static void ClearDebugValues()
        {
            DebugMenu_Cheats.FreeRoam = false;
            DebugMenu_Cheats.D100 = 0;
            DebugMenu_Graphics.DebugLightOverdraw = false;
            DebugMenu_Combat.ProneFinisherVariant = 0;
            typeof(DebugMenu_Cards).GetField("m_hasInitialized", k_static).SetValue(null, false);
        }

        private static List<string> Rows(string a_screen)
        {
            return a_screen.Split('\n').Skip(1).Where(a_row => a_row.Length > 0).Select(a_row => a_row.Substring(2)).ToList();
        }

        /// <summary>
        /// The screen a_window draws in a debug window of its own, as the engine's GUI pass shows it.
        /// </summary>
        private static string Show(IDebugWindow a_window)
        {
            return Logged(() =>
            {
                UnityEngine.Event.current = new UnityEngine.Event { type = EventType.Repaint };
                GUILayout.Window(1, new Rect(0f, 0f, 800f, 600f), a_id => a_window.Draw(true), "Debug");
                EngineLoop.Step();
            });
        }

        void IDisposable.Dispose()
        {
            ClearDebugValues();
            Dispose();
        }
    }
}
