using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// The pause screen in a running challenge as a player reaches it: the input script Data/pause.input opens it on
    /// the dungeon map, resumes, backs out, and leaves through exit; then the rules of the menu stacks it rests on.
    /// </summary>
    public class MenuTests : EngineTest
    {
        private struct Press
        {
            public InputButton m_button;
            public string m_state;
            public bool m_paused;
            public float m_timeScale;
        }

        [Fact]
        public void ThePauseScreenStopsTheMapResumesAndExitRestartsTheGame()
        {
            // The pause and d-pad presses as the game sees them before it handles them (select and cancel go first to
            // the selection, which is hooked before this).
            var presses = new List<Press>();
            UIInputManager.InputButtonDelegate record = a_button =>
            {
                if (a_button == InputButton.Pause || a_button == InputButton.DPadDown || a_button == InputButton.DPadUp)
                {
                    presses.Add(new Press { m_button = a_button, m_state = Game.Instance.ActiveGameState.GetType().Name, m_paused = MenuManager.Instance.Paused, m_timeScale = Time.timeScale });
                }
            };
            UIInputManager.OnInputButton += record;
            List<string> states;
            try
            {
                states = StartGame(Campaign, 1150, Path.Combine(DataFolder, "pause.input"));
            }
            finally
            {
                UIInputManager.OnInputButton -= record;
            }

            // The pause during the intro opens nothing; on the map each pause finds the game running again, as resume
            // and backing out left it, and each move on the pause screen finds the game stopped.
            const string k_paused = "DPadDown GameState_Map True 0";
            Assert.Equal(new[]
            {
                "Pause GameState_Intro False 1", "Pause GameState_Map False 1", k_paused, "DPadUp GameState_Map True 0",
                "Pause GameState_Map False 1", k_paused, "Pause GameState_Map False 1",
                k_paused, k_paused, k_paused, k_paused, k_paused, k_paused,
            }, presses.ConvertAll(a_press => a_press.m_button + " " + a_press.m_state + " " + a_press.m_paused + " " + a_press.m_timeScale));

            // Exit restarts the game into the start screen, made afresh with a played profile's buttons; its Continue keeps
            // the slot in play, makes no profile, and goes on to the start state, which picks the challenge map for it.
            Assert.Equal(new[] { "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Intro", "GameState_Map", "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_ChallengeMap" }, states);
            Assert.Equal(0, ProfileManager.Instance.SaveSlot);
            Assert.Equal(ProfileUtils.MaxSlots - 1, ProfileUtils.GetNumFreeSlots(ProfileManager.Instance.ProfileCollection));
            Assert.False(MenuManager.Instance.Paused);
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Dialogue));
            Assert.Equal("ChallengeMapMenu", MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Primary).name);
        }

        private static MenuManager CreateMenuManager()
        {
            var root = new GameObject("Menus");
            return root.AddComponent<MenuManager>();
        }

        private static Menu CreateMenu(MenuManager a_manager, string a_name, MenuManager.StackPriority a_priority, bool a_pausesGame)
        {
            var menuObject = new GameObject(a_name);
            menuObject.transform.SetParent(a_manager.transform, false);
            menuObject.SetActive(false);
            Menu menu = menuObject.AddComponent<Menu>();
            SetField(menu, "m_priority", a_priority);
            SetField(menu, "m_pausesGame", a_pausesGame);
            return menu;
        }

        private static void SetField(object a_target, string a_name, object a_value)
        {
            a_target.GetType().GetField(a_name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(a_target, a_value);
        }

        [Fact]
        public void EachPriorityHasItsOwnStackAndAPausingMenuStopsTimeWhileOnOne()
        {
            MenuManager manager = CreateMenuManager();
            Menu map = CreateMenu(manager, "Map", MenuManager.StackPriority.Primary, false);
            Menu pause = CreateMenu(manager, "Pause", MenuManager.StackPriority.Primary, true);
            Menu dialogue = CreateMenu(manager, "Dialogue", MenuManager.StackPriority.Dialogue, false);
            Step(1);

            Assert.True(manager.Push(map));
            Step(1);
            Assert.True(manager.Push(pause));
            Step(1);

            // The pause menu covers the map on the primary stack and stops time.
            Assert.Same(pause, manager.CurrentMenu(MenuManager.StackPriority.Primary));
            Assert.False(map.IsShowing);
            Assert.True(manager.Paused);
            Assert.Equal(0f, Time.timeScale);

            // A dialogue goes on its own stack: the pause menu stays showing under it.
            Assert.True(manager.Push(dialogue));
            Step(1);
            Assert.Same(dialogue, manager.CurrentMenu(MenuManager.StackPriority.Dialogue));
            Assert.Same(pause, manager.CurrentMenu(MenuManager.StackPriority.Primary));
            Assert.True(pause.IsShowing);

            // Popping the primary stack leaves the dialogue, shows the map again and gives time back.
            Assert.True(manager.Pop(MenuManager.StackPriority.Primary));
            Step(1);
            Assert.Same(map, manager.CurrentMenu(MenuManager.StackPriority.Primary));
            Assert.True(map.IsShowing);
            Assert.True(dialogue.IsShowing);
            Assert.False(manager.Paused);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void AMenuStillClosingIsRefusedUntilItsHideHasRun()
        {
            MenuManager manager = CreateMenuManager();
            Menu map = CreateMenu(manager, "Map", MenuManager.StackPriority.Primary, false);
            Menu pause = CreateMenu(manager, "Pause", MenuManager.StackPriority.Primary, true);
            Step(1);
            manager.Push(map);
            Step(1);

            // A menu still showing refuses the pop until its show has run.
            Assert.True(manager.Push(pause));
            Assert.False(manager.Pop(MenuManager.StackPriority.Primary));
            Step(1);

            // Popped, the pause menu is closing: pushing it again is refused this frame, and accepted once its hide
            // has run.
            Assert.True(manager.Pop(MenuManager.StackPriority.Primary));
            Assert.True(manager.IsTransitioning);
            Assert.False(manager.Push(pause));
            Assert.Same(map, manager.CurrentMenu(MenuManager.StackPriority.Primary));
            Step(1);
            Assert.False(manager.IsTransitioning);
            Assert.True(manager.Push(pause));
            Assert.Same(pause, manager.CurrentMenu(MenuManager.StackPriority.Primary));
            Assert.True(manager.Paused);
        }

        [Fact]
        public void ThePauseMenuManagerRetriesAPushRefusedWhileThePauseScreenCloses()
        {
            StartGame(Campaign, 700);
            PauseMenuManager pauseMenuManager = MenuManager.Instance.PauseMenuManager;
            pauseMenuManager.SetState(PauseMenuManager.State.StateName.Pause);
            Step(2);
            Menu pause = MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Primary);
            Assert.Equal("PauseMenu", pause.name);

            // Closed and opened again in the same frame: the push waits for the hide, then goes on.
            pauseMenuManager.SetState(PauseMenuManager.State.StateName.None);
            pauseMenuManager.SetState(PauseMenuManager.State.StateName.Pause);
            Assert.False(MenuManager.Instance.StackContains(pause));
            Step(3);
            Assert.Same(pause, MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Primary));
            Assert.True(pause.IsShowing);
            Assert.True(MenuManager.Instance.Paused);
        }
            [Fact]
        public void TheEndCreditsGoOnToTheChallengeMapWhenTheyHaveRolledOrAreCancelled()
        {
            // The credits follow the boss battle's ending; the state is entered as that ending enters it.
            List<string> states = StartGame(Campaign, 700);
            Game.Instance.SetActiveGameState<GameState_EndCredits>();
            Step(30);

            Menu credits = MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Primary);
            Assert.Equal("CreditsMenu", credits.name);
            Assert.Equal("Credits (placeholder)", credits.transform.Find("Credits/Contents/Title").GetComponent<UILabel>().text);
            Assert.Contains("Name 2", credits.transform.Find("Credits/Contents/Names").GetComponent<UILabel>().text);

            // Once the auto scroll has started after its delay and reached the end, the game goes on.
            Step(60);
            Assert.Equal(new[] { "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Intro", "GameState_Map", "GameState_EndCredits", "GameState_ChallengeMap" }, states);
            Assert.False(MenuManager.Instance.StackContains(credits));

            // Cancelled, they end at once.
            Game.Instance.SetActiveGameState<GameState_EndCredits>();
            Step(10);
            InControl.InputManager.SetControl(InControl.InputControlType.Action2, 1f);
            Step(1);
            InControl.InputManager.SetControl(InControl.InputControlType.Action2, 0f);
            Step(1);
            Assert.Equal("GameState_ChallengeMap", states[states.Count - 1]);
            Assert.Equal(9, states.Count);
        }
    }
}
