// Stand-in for the engine's UnityEngine.AudioSource: nothing is heard; a played clip advances with unscaled Time (times pitch) and ends at its length unless looping.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private bool m_playing;
        private bool m_paused;
        private float m_position;
        private float m_anchor;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool isPlaying { get { return m_playing && !m_paused && clip != null && (loop || Position < clip.length); } }

        public float time
        {
            get
            {
                if (clip == null || clip.length <= 0f)
                {
                    return 0f;
                }
                return loop ? Position % clip.length : System.Math.Min(Position, clip.length);
            }
            set
            {
                m_position = value;
                m_anchor = Time.unscaledTime;
            }
        }

        private float Position
        {
            // Math.Abs makes a negative pitch advance the position as well, unlike Unity, where a
            // negative pitch plays the clip backwards.
            get { return m_position + (m_playing && !m_paused ? (Time.unscaledTime - m_anchor) * System.Math.Abs(pitch) : 0f); }
        }

        public void Play()
        {
            m_position = isPlaying || (clip != null && !loop && Position >= clip.length) ? 0f : Position;
            m_anchor = Time.unscaledTime;
            m_playing = true;
            m_paused = false;
        }

        public void Pause()
        {
            m_position = Position;
            m_paused = m_playing;
        }

        public void Stop()
        {
            m_playing = false;
            m_paused = false;
            m_position = 0f;
        }
    }
}
