// Stand-in for the engine's UnityEngine.AudioSettings, AudioConfiguration and AudioSpeakerMode: the output configuration kept as state; a reset stops the playing sources and reports the change.
namespace UnityEngine
{
    public enum AudioSpeakerMode
    {
        Raw = 0,
        Mono = 1,
        Stereo = 2,
        Quad = 3,
        Surround = 4,
        Mode5point1 = 5,
        Mode7point1 = 6,
        Prologic = 7
    }

    public struct AudioConfiguration
    {
        public AudioSpeakerMode speakerMode;
    }

    public sealed class AudioSettings
    {
        private static AudioConfiguration s_configuration = new AudioConfiguration { speakerMode = AudioSpeakerMode.Stereo };

        public delegate void AudioConfigurationChangeHandler(bool a_deviceWasChanged);

        public static event AudioConfigurationChangeHandler OnAudioConfigurationChanged;

        public static AudioConfiguration GetConfiguration()
        {
            return s_configuration;
        }

        public static bool Reset(AudioConfiguration a_config)
        {
            s_configuration = a_config;
            foreach (AudioSource l_source in Object.FindObjectsOfType<AudioSource>())
            {
                l_source.Stop();
            }
            AudioConfigurationChangeHandler l_handler = OnAudioConfigurationChanged;
            if (l_handler != null)
            {
                l_handler(false);
            }
            // This stub always returns true, unlike Unity, which returns false when the audio
            // system cannot apply the configuration.
            return true;
        }
    }
}
