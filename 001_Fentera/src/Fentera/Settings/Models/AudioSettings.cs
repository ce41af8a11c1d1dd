/*
 * Holds the player's audio levels and speaker mode and pushes them to Unity and the game's
 * SoundManager when applied. Volumes are stored as 0 to 100 and divided by 100 before use.
 */
using System;
using UnityEngine;

namespace Fentera.Settings.Models
{
	[Serializable]
	public class AudioSettings : BaseSettings
	{
		public AudioSettings() {}

		public override void OnApply()
        {
			// Master volume goes to the global listener even when no SoundManager exists; a value
			// of 75 becomes 0.75.
			AudioListener.volume = MasterVolume / 100.0f;

			SoundManager soundManager = SoundManager.Instance;

			if(soundManager)
			{
				if(SettingsUtils.IsPC())
				{
					AudioConfiguration configuration = UnityEngine.AudioSettings.GetConfiguration();

					// Runs only on PC and only when the mode differs, because AudioSettings.Reset
					// reinitializes the audio output. The SoundManager's StoreAudioState is called
					// just before that reset.
					if(configuration.speakerMode != SpeakerMode)
					{
						soundManager.StoreAudioState();

						configuration.speakerMode = SpeakerMode;

						UnityEngine.AudioSettings.Reset(configuration);
					}
				}

				// Each channel is looked up by type and set from its own 0 to 100 field;
				// EffectVolume drives the SFX channel.
				soundManager.GetChannelByType(SoundChannel.Type.Music).Volume = MusicVolume / 100.0f;
				soundManager.GetChannelByType(SoundChannel.Type.SFX  ).Volume  = EffectVolume / 100.0f;
				soundManager.GetChannelByType(SoundChannel.Type.UI   ).Volume  = UIVolume     / 100.0f;
				soundManager.GetChannelByType(SoundChannel.Type.Voice).Volume  = VoiceVolume  / 100.0f;
			}
		}
		
		public override string Name
        {
            get {return "e1d9556b-4bae-4640-9506-d762b5147b83";}
        }

        public override string Icon
        {
            get {return "gui_settings_audio_icon";}
        }

        [SettingName("ea2a731a-28cc-4187-8ecb-9a3e7287f6d6"), SettingStoredInProfile, SettingIntRange(0, 100)]
        public int MasterVolume = 100;

        [SettingName("ad92ad42-1117-4f07-bbc5-0367409737f4"), SettingStoredInProfile, SettingIntRange(0, 100)]
        public int EffectVolume = 100;

        [SettingName("afc55242-e111-4bca-a2e6-0886db7e488b"), SettingStoredInProfile, SettingIntRange(0, 100)]
        public int MusicVolume = 100;

        [SettingName("2dfb3075-efb5-487b-a210-2d6f99e008a9"), SettingStoredInProfile, SettingIntRange(0, 100)]
        public int UIVolume = 100;

        [SettingName("7ce3521c-e180-4dec-8de6-6e986fbb681d"), SettingStoredInProfile, SettingIntRange(0, 100)]
        public int VoiceVolume = 100;

        /// <summary>
        /// A PC-only enum setting with eight option name keys; it defaults to stereo.
        /// </summary>
        [SettingName("a2b8cf8a-0bfd-4441-97e0-ced3336eeaf4"), SettingPCOnly]
		[SettingOptionNames("82078c20-91dd-404b-87c0-945d451bf832", "8d7a98ba-7e50-4ea2-b0aa-40a9ae4f4110", "f4bf73bf-c8f6-4997-b791-da43b4b3c384", "b9e9c178-6bb5-4fd8-b68c-c4ddafbcf95d", "2ccc3039-27ad-4f08-a68d-abe5f775bc00", "bb5ff30a-330f-46da-8b6d-cf624a6e7369", "c7f09adc-c1db-474d-aeba-4f16d2a3db51", "ce7cb676-b870-4f71-a8d2-103aff2192b8")]
        public AudioSpeakerMode SpeakerMode = AudioSpeakerMode.Stereo;
    }
}
