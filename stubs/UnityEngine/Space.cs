// Stand-in for the engine's UnityEngine.Space: the coordinate space of a transform operation.
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }
}
