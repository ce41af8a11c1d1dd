using System.Collections.Generic;
using System.IO;
using System.Linq;
using InControl;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// A combat action rebound as a player rebinds it: the input script Data/controls.input opens the pause screen's
    /// controls on the dungeon map, rebinds the attack's keyboard-and-mouse field, first with a key another action
    /// holds, then with a free one, and goes back to play; the next start loads the new binding.
    /// </summary>
    public class ControlsTests : EngineTest
    {
        private static string Bindings(PlayerAction a_action)
        {
            return string.Join(", ", a_action.Bindings.Select(a_binding => a_binding.Name));
        }

        [Fact]
        public void TheAttackIsReboundToAFreeKeyAfterAKeyOfAnotherActionIsRefused()
        {
            List<string> states = StartGame(Campaign, 1000, Path.Combine(DataFolder, "controls.input"));

            Assert.Equal(new[] { "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Intro", "GameState_Map" }, states);
            Assert.False(MenuManager.Instance.Paused);

            // The stun keeps its key; the attack lost the mouse button and took the free key.
            Fentera.InputManager inputManager = Fentera.InputManager.Instance;
            Assert.Equal("Action 3, G", Bindings(inputManager.CombatActionSet.Attack));
            Assert.Equal("Middle Button, E, Action 2", Bindings(inputManager.CombatActionSet.Stun));

            // The attack's row shows it.
            ControlBindElement row = Object.FindObjectsOfType<ControlBindElement>().Single(a_row => a_row.PlayerAction == inputManager.CombatActionSet.Attack);
            Assert.Equal("G", row.BindingFields[0].BindingSource.Name);
            Assert.False(row.PlayerAction.IsListeningForBinding);

            // In play the key now presses the attack.
            InControl.InputManager.SetKey(Key.G, true);
            Step(1);
            Assert.True(inputManager.GetPlayerAction(InputButton.Attack).IsPressed);
            InControl.InputManager.SetKey(Key.G, false);
            Step(1);
            Assert.False(inputManager.GetPlayerAction(InputButton.Attack).IsPressed);

            // The new binding was saved, and the next start loads it.
            StartGame(Campaign, 60);
            Assert.Equal("Action 3, G", Bindings(Fentera.InputManager.Instance.CombatActionSet.Attack));
            Assert.Equal("Middle Button, E, Action 2", Bindings(Fentera.InputManager.Instance.CombatActionSet.Stun));
        }

        [Fact]
        public void RunsEmptyControllerFieldTakesAFreeButton()
        {
            // Data/controls.run.input: down to Run's row, right to its controller field, which has no binding, and the
            // left stick's button pressed.
            StartGame(Campaign, 1200, Path.Combine(DataFolder, "controls.run.input"));

            Fentera.InputManager inputManager = Fentera.InputManager.Instance;
            Assert.Equal("Left Control, Left Stick Button", Bindings(inputManager.CombatActionSet.Run));
            ControlBindElement row = Object.FindObjectsOfType<ControlBindElement>().Single(a_row => a_row.PlayerAction == inputManager.CombatActionSet.Run);
            Assert.Equal("Left Stick Button", row.BindingFields[1].BindingSource.Name);
            Assert.False(MenuManager.Instance.Paused);
        }
    }
}
