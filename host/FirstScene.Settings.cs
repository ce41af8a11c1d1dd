// The first scene's settings: the sound manager with its mixer and channels, and the settings screen that the pause
// screen's settings item opens (sound volumes, full screen, quality, resolution and subtitles), with the references the
// scene would set.
using UnityEngine;
using UnityEngine.Audio;

public static partial class FirstScene
{
    private static void CreateSettings(GameObject a_root, GameObject a_states)
    {
        // The mixer's snapshots for play and pause, and one channel a mixer group.
        AudioMixer mixer = new AudioMixer();
        mixer.name = "Mixer";
        var snapshots = new System.Collections.Generic.List<AudioMixerSnapshot>();
        foreach (string name in new[] { "Default", "Paused" })
        {
            snapshots.Add(new AudioMixerSnapshot { name = name });
        }
        Set(mixer, "m_snapshots", snapshots);
        SoundChannel.Type[] types = { SoundChannel.Type.SFX, SoundChannel.Type.Voice, SoundChannel.Type.Music, SoundChannel.Type.UI };
        var channels = new SoundChannel[types.Length];
        for (int i = 0; i < types.Length; ++i)
        {
            channels[i] = new SoundChannel();
            Set(channels[i], "m_type", types[i]);
            Set(channels[i], "m_attenuateVariables", new string[0]);
        }
        SoundManager soundManager = a_root.AddComponent<SoundManager>();
        Set(soundManager, "m_mixer", mixer);
        Set(soundManager, "m_channels", channels);

        // A screen of the pause menu: the game stays stopped while it shows.
        GameObject ui = a_root.transform.Find("UI").gameObject;
        // Its rows wake when it first shows, with the profile in play.
        Menu audioMenu = Child<Menu>(ui, "AudioMenu");
        audioMenu.gameObject.SetActive(false);
        Set(audioMenu, "m_pausesGame", true);
        AudioScreen audioScreen = Child<AudioScreen>(audioMenu.gameObject, "AudioScreen");
        UISelectableGroup group = audioScreen.gameObject.AddComponent<UISelectableGroup>();
        UIGrid grid = Child<UIGrid>(audioScreen.gameObject, "Items");
        grid.arrangement = UIGrid.Arrangement.Vertical;
        grid.cellHeight = 60f;

        // Music, then the effects with the voices beside them; each slider steps a tenth.
        UISelectable music = CreateVolumeSlider(grid.gameObject, "Music", SoundChannel.Type.Music, SoundChannel.Type.Music);
        UISelectable effects = CreateVolumeSlider(grid.gameObject, "Effects", SoundChannel.Type.SFX, SoundChannel.Type.Voice);

        UISelectable fullScreen = Child<UISelectable>(grid.gameObject, "FullScreen");
        UIGraphicsSettingsFullScreen fullScreenRow = fullScreen.gameObject.AddComponent<UIGraphicsSettingsFullScreen>();
        Set(fullScreenRow, "m_valueLabel", Label(fullScreen.gameObject, "Value"));
        Set(fullScreenRow, "m_onString", new StringLink { m_key = "ui_on" });
        Set(fullScreenRow, "m_offString", new StringLink { m_key = "ui_off" });

        UISelectable quality = Child<UISelectable>(grid.gameObject, "Quality");
        UIGraphicsSettingsQuality qualityRow = quality.gameObject.AddComponent<UIGraphicsSettingsQuality>();
        Set(qualityRow, "m_bindings", new[]
        {
            new UIGraphicsSettingsQuality.Binding { QualityLevelName = "Very Low", StringLink = new StringLink { m_key = "ui_quality_very_low" } },
            new UIGraphicsSettingsQuality.Binding { QualityLevelName = "Low", StringLink = new StringLink { m_key = "ui_quality_low" } },
        });
        Set(qualityRow, "m_valueLabel", Label(quality.gameObject, "Value"));
        Set(qualityRow, "m_rotateLeft", Child<UIButton>(quality.gameObject, "Left"));
        Set(qualityRow, "m_rotateRight", Child<UIButton>(quality.gameObject, "Right"));

        // A switch kept in the profile, and a part of the screen that shows only while it is on: both on the key they
        // default to.
        UISelectable profileSwitch = Child<UISelectable>(grid.gameObject, "ProfileSwitch");
        UIProfileKeyDataToggle toggle = profileSwitch.gameObject.AddComponent<UIProfileKeyDataToggle>();
        Set(toggle, "m_valueLabel", Label(profileSwitch.gameObject, "Value"));
        Set(toggle, "m_onString", new StringLink { m_key = "ui_on" });
        Set(toggle, "m_offString", new StringLink { m_key = "ui_off" });
        Child<ProfileKeyDataDependency>(grid.gameObject, "ProfileSwitchDependent");

        // The screen resolution, stepped through the display's modes, and the subtitles' switch.
        UISelectable resolution = Child<UISelectable>(grid.gameObject, "Resolution");
        UIGraphicsSettingsResolution resolutionRow = resolution.gameObject.AddComponent<UIGraphicsSettingsResolution>();
        Set(resolutionRow, "m_resolutionLabel", Child<UILabel>(resolution.gameObject, "Value"));
        Set(resolutionRow, "m_rotateLeft", Child<UIButton>(resolution.gameObject, "Left"));
        Set(resolutionRow, "m_rotateRight", Child<UIButton>(resolution.gameObject, "Right"));

        UISelectable subtitles = Child<UISelectable>(grid.gameObject, "Subtitles");
        SubtitleToggle subtitleToggle = subtitles.gameObject.AddComponent<SubtitleToggle>();
        Set(subtitleToggle, "m_label", Label(subtitles.gameObject, "Value"));
        Set(subtitleToggle, "m_onString", new StringLink { m_key = "ui_on" });
        Set(subtitleToggle, "m_offString", new StringLink { m_key = "ui_off" });

        var items = new System.Collections.Generic.List<UISelectable> { music, effects, fullScreen, quality, profileSwitch, resolution, subtitles };
        Set(group, "m_selectables", items);
        Set(group, "m_defaultSelectable", music);

        CreateUIStringLibrary(ui);

        AddPauseState(a_root, new PauseMenuManager.State
        {
            Name = PauseMenuManager.State.StateName.Audio, Type = PauseMenuManager.StateType.Settings, Menu = audioMenu,
        });
    }

    private static UISelectable CreateVolumeSlider(GameObject a_parent, string a_name, SoundChannel.Type a_channel, SoundChannel.Type a_secondChannel)
    {
        UISelectable selectable = Child<UISelectable>(a_parent, a_name);
        Label(selectable.gameObject, "Label");
        UISlider slider = Child<UISlider>(selectable.gameObject, "Slider");
        slider.numberOfSteps = 11;
        VolumeSlider volumeSlider = selectable.gameObject.AddComponent<VolumeSlider>();
        Set(volumeSlider, "m_channelType", a_channel);
        Set(volumeSlider, "m_secondChannelType", a_secondChannel);
        Set(volumeSlider, "m_slider", slider);
        return selectable;
    }

    /// <summary>
    /// The interface's string library, which the UI managers hand to the labels that the settings rows set. Its texts
    /// are content: the bundle "uistrings" of the assets folder, when it has one.
    /// </summary>
    private static void CreateUIStringLibrary(GameObject a_ui)
    {
        string path = System.IO.Path.Combine(Application.dataPath, "uistrings");
        if (!System.IO.File.Exists(path))
        {
            return;
        }
        AssetBundle bundle = AssetBundle.LoadFromFile(path);
        GameObject strings = Object.Instantiate(bundle.LoadAsset<GameObject>("UIStrings"), a_ui.transform);
        foreach (UIManager uiManager in a_ui.GetComponentsInChildren<UIManager>(true))
        {
            Set(uiManager, "m_stringLibrary", strings.GetComponent<LocalStringLibrary>());
        }
    }
}
