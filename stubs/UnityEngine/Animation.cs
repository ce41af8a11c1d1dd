// Stand-in for the engine's legacy UnityEngine.Animation and UnityEngine.AnimationClip: a played clip counts as playing until its length has passed in Time.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class Animation : Behaviour
    {
        private AnimationClip m_playing;
        private float m_startTime;

        public AnimationClip clip { get; set; }
        public bool isPlaying { get { return m_playing != null && Time.time - m_startTime < m_playing.length; } }

        public bool Play()
        {
            return Play(clip);
        }

        public bool Play(string a_animation)
        {
            return clip != null && clip.name == a_animation && Play(clip);
        }

        public void Stop()
        {
            m_playing = null;
        }

        private bool Play(AnimationClip a_clip)
        {
            if (a_clip == null)
            {
                return false;
            }
            m_playing = a_clip;
            m_startTime = Time.time;
            return true;
        }
    }
}
