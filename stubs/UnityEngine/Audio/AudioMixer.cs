// Stand-in for the engine's UnityEngine.Audio.AudioMixer, AudioMixerGroup and AudioMixerSnapshot: exposed parameters kept per name, snapshots found by name among the mixer's own; no mix is made.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();

        [SerializeField]
        private List<AudioMixerSnapshot> m_snapshots = new List<AudioMixerSnapshot>();

        public bool SetFloat(string a_name, float a_value)
        {
            m_floats[a_name] = a_value;
            return true;
        }

        public bool GetFloat(string a_name, out float a_value)
        {
            return m_floats.TryGetValue(a_name, out a_value);
        }

        public AudioMixerSnapshot FindSnapshot(string a_name)
        {
            foreach (AudioMixerSnapshot l_snapshot in m_snapshots)
            {
                if (l_snapshot != null && l_snapshot.name == a_name)
                {
                    return l_snapshot;
                }
            }
            return null;
        }
    }

    public class AudioMixerGroup : Object
    {
    }

    public class AudioMixerSnapshot : Object
    {
        public void TransitionTo(float a_timeToReach)
        {
        }
    }
}
