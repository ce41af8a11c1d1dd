// Stand-in for the engine's UnityEngine.ReflectionProbe: a component with no behaviour of its own.
namespace UnityEngine
{
    public sealed class ReflectionProbe : Behaviour
    {
    }
}
