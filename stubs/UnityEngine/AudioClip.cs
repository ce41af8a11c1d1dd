// Stand-in for the engine's UnityEngine.AudioClip: a sound asset with its name and length in seconds; no samples.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }
}
