using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// The settings screen as a player reaches it: the input script Data/settings.input opens it from the pause screen
    /// on the dungeon map, turns the music and the effects down, full screen off, the quality up and a switch kept in the
    /// profile off, and goes back to play.
    /// </summary>
    public class SettingsTests : EngineTest
    {
        private static float MixerVolume(string a_name)
        {
            float volume;
            Assert.True(SoundManager.Instance.Mixer.GetFloat(a_name, out volume));
            return volume;
        }

        [Fact]
        public void TheVolumesReachTheMixerAndTheDisplayRowsTheScreen()
        {
            List<string> states = StartGame(Campaign, 1000, Path.Combine(DataFolder, "settings.input"));

            Assert.Equal(new[] { "GameState_Start", "GameState_Intro", "GameState_Map" }, states);
            Assert.False(MenuManager.Instance.Paused);

            // The mixer holds decibels: the music at 80%, the effects and the voices beside them at 90%, the
            // interface untouched.
            Assert.Equal(10f * Mathf.Log10(0.8f), MixerVolume("MusicVolume"), 3);
            Assert.Equal(10f * Mathf.Log10(0.9f), MixerVolume("SFXVolume"), 3);
            Assert.Equal(10f * Mathf.Log10(0.9f), MixerVolume("VoiceVolume"), 3);
            Assert.Equal(0f, MixerVolume("UIVolume"), 3);
            Assert.Equal(0.8f, SoundManager.Instance.GetChannelByType(SoundChannel.Type.Music).Volume, 3);

            // Full screen is off on the screen and in the engine's preference; the quality row stored its level.
            Assert.False(Screen.fullScreen);
            Assert.Equal(0, PlayerPrefs.GetInt("Screenmanager Is Fullscreen mode"));
            Assert.Equal(1, PlayerPrefs.GetInt("UnityGraphicsQuality"));

            // The switch kept in the profile is off, the part of the screen following it hidden, and the profile saved
            // with it.
            Assert.Equal(0, ProfileManager.Instance.Profile.KeyData.GetInt("SETTING_ENABLED", 1));
            Assert.False(SettingsItem("ProfileSwitchDependent").activeSelf);

            // The next start reads it back: the settings screen shows the switch off and that part hidden.
            StartGame(Campaign, 60);
            Assert.Equal(0, ProfileManager.Instance.Profile.KeyData.GetInt("SETTING_ENABLED", 1));
            MenuManager.Instance.PauseMenuManager.SetState(PauseMenuManager.State.StateName.Audio);
            Step(2);
            Assert.Equal("Off (en)", SettingsItem("ProfileSwitch/Value").GetComponent<UILabel>().text);
            Assert.False(SettingsItem("ProfileSwitchDependent").activeSelf);
        }

        private static GameObject SettingsItem(string a_path)
        {
            return MenuManager.Instance.transform.Find("UI/AudioMenu/AudioScreen/Items/" + a_path).gameObject;
        }
            [Fact]
        public void SavedDisplayIndicesPastTheDisplaysListsAreBroughtIntoThemWhenApplied()
        {
            // Saved on a display with more resolutions and refresh rates than this one (one of each).
            PlayerPrefs.SetInt("Settings.DisplaySettings.Resolution", 1);
            PlayerPrefs.SetInt("Settings.DisplaySettings.RefreshRate", 7);

            StartGame(Campaign, 10);

            Fentera.Settings.Models.DisplaySettings display = Fentera.Settings.SettingsManager.Instance.DisplaySettings;
            Assert.Equal(0, display.Resolution);
            Assert.Equal(0, display.RefreshRate);
            Assert.Equal(1920, Screen.width);
            Assert.Equal(60, Screen.currentResolution.refreshRate);
        }
            [Fact]
        public void SettingsAppliedWithSaveAreLoadedAndAppliedByTheNextStart()
        {
            // As the debug settings window applies a change: the master and music volumes.
            StartGame(Campaign, 10);
            Fentera.Settings.SettingsManager settings = Fentera.Settings.SettingsManager.Instance;
            settings.AudioSettings.MasterVolume = 40;
            settings.AudioSettings.MusicVolume = 50;
            settings.ApplyCurrentSettings(true);
            Assert.Equal(0.4f, AudioListener.volume, 3);
            Assert.Equal(10f * Mathf.Log10(0.5f), MixerVolume("MusicVolume"), 3);

            AudioListener.volume = 1f;
            StartGame(Campaign, 10);

            Assert.Equal(40, Fentera.Settings.SettingsManager.Instance.AudioSettings.MasterVolume);
            Assert.Equal(50, Fentera.Settings.SettingsManager.Instance.AudioSettings.MusicVolume);
            Assert.Equal(0.4f, AudioListener.volume, 3);
            Assert.Equal(10f * Mathf.Log10(0.5f), MixerVolume("MusicVolume"), 3);
            AudioListener.volume = 1f;
        }
    }
}
