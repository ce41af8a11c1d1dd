// Stand-in for the engine's UnityEngine.Cloth: no cloth is simulated; the enabled state is kept.
namespace UnityEngine
{
    public class Cloth : Component
    {
        public bool enabled { get; set; } = true;
    }
}
