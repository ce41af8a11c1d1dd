using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fentera.Quality;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// The settings screen as a player reaches it: the input script Data/settings.input opens it from the pause screen
    /// on the dungeon map, turns the music and the effects down, full screen off, the quality up and a switch kept in the
    /// profile off, and goes back to play; Data/settings.subtitles.input steps the resolution and switches the subtitles
    /// off for the voice's line and on again.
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

            Assert.Equal(new[] { "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Intro", "GameState_Map" }, states);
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
            // The quality row starts from the level it saved, not from the lowest.
            Assert.Equal(1, SettingsItem("Quality").GetComponent<UIGraphicsSettingsQuality>().Level);
        }

        [Fact]
        public void TheResolutionRowStepsTheDisplaysModesAndTheVoiceLineShowsNoSubtitleWhileTheyAreOff()
        {
            // The input script Data/settings.subtitles.input.
            StartGame(Campaign, 4600, Path.Combine(DataFolder, "settings.subtitles.input"));

            // One step right from 1920 x 1080 to the display's last mode; the step past it changed nothing.
            Assert.Equal(2048, Screen.width);
            Assert.Equal(1536, Screen.height);
            Assert.Equal("2048 x 1536", SettingsItem("Resolution/Value").GetComponent<UILabel>().text);
            Assert.Equal(2048, PlayerPrefs.GetInt("Screenmanager Resolution Width"));
            Assert.Equal(1536, PlayerPrefs.GetInt("Screenmanager Resolution Height"));

            // The line played with the subtitles off: the box never took a caption. They are on again.
            Assert.Equal(1, ProfileManager.Instance.Profile.KeyData.GetInt("voice_ActivationVoice"));
            Assert.Equal("", UnityEngine.Object.FindObjectOfType<UISubtitle>().GetComponentInChildren<UILabel>().text);
            Assert.True(UIManager.Instance.ShowSubs);
            Assert.Equal("On (en)", SettingsItem("Subtitles/Value").GetComponent<UILabel>().text);

            // The line again, as the blessing's activation posts it: now its subtitle plays.
            Voice.Instance.PostTrigger(Voice.Trigger.ActivateCard);
            Step(1);
            Assert.True(UI2D.Instance.Subtitle.SubtitleInProgress);
        }

        [Fact]
        public void TheDebugSettingsWindowAppliesAndSavesTheMasterVolumeAndTheQualityForTheNextStart()
        {
            // The input script Data/settingswindow.input opens the debug menu's settings window while the intro plays.
            string firstRun = Logged(() => StartGame(Campaign, 200, Path.Combine(DataFolder, "settingswindow.input")));

            // 140 is past the master volume's range (0-100): the slider holds it at 100, where it was, and nothing is
            // shown, applied or saved until it is slid to 40.
            Assert.Equal(new[] { "100", "40" },
                Screens(firstRun).Where(a_screen => a_screen.Contains("*Audio Settings*")).Select(a_screen => Shown(a_screen, "MasterVolume")));
            Assert.Equal(0.4f, AudioListener.volume, 3);
            Assert.Equal(40, PlayerPrefs.GetInt("Settings.AudioSettings.MasterVolume"));

            // The low quality level's settings are applied and saved.
            QualitySettingsManager quality = QualitySettingsManager.Instance;
            Assert.Equal("Low", quality.DefaultQualityLevels[quality.CurrentQualityLevelIndex].Name);
            Assert.Equal(50f, QualitySettings.shadowDistance);
            Assert.Equal(50f, PlayerPrefs.GetFloat("QualitySettings.GeneralQualitySettings.ShadowDistance"));

            // The next start on the same data folder applies them again, and the window shows them.
            AudioListener.volume = 1f;
            QualitySettings.shadowDistance = 150f;
            string secondRun = Logged(() =>
                StartGame(Campaign, 150, Path.Combine(DataFolder, "settingswindow.reopen.input")));

            Assert.Equal(0.4f, AudioListener.volume, 3);
            Assert.Equal(50f, QualitySettings.shadowDistance);
            Assert.Equal("40", Shown(Screens(secondRun).Single(a_screen => a_screen.Contains("*Audio Settings*")), "MasterVolume"));
            string graphics = Screens(secondRun).Single(a_screen => a_screen.Contains("*Graphics Settings*"));
            Assert.Equal("50", Shown(graphics, "ShadowDistance"));
            Assert.Equal("( )", Shown(graphics, "HighDetailObjects"));
            AudioListener.volume = 1f;
        }

        /// <summary>
        /// What a screen shows after the label a_label.
        /// </summary>
        private static string Shown(string a_screen, string a_label)
        {
            string[] shown = a_screen.Split("  ");
            return shown[Array.IndexOf(shown, a_label) + 1].Trim();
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
