// Stand-in for the engine's UnityEngine.AudioListener: the global listener volume kept as state; nothing is heard.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
