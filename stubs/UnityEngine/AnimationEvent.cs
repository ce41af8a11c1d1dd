// Stand-in for the engine's UnityEngine.AnimationEvent: the data an animation event passes to its function.
namespace UnityEngine
{
    public class AnimationEvent
    {
        public string stringParameter { get; set; } = string.Empty;
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public AnimatorStateInfo animatorStateInfo { get; internal set; }
        public bool isFiredByLegacy { get; internal set; }
    }
}
