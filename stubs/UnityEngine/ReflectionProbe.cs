// Stand-in for the engine's UnityEngine.ReflectionProbe: nothing is rendered; a render request only counts up its id.
namespace UnityEngine
{
    public sealed class ReflectionProbe : Behaviour
    {
        private int m_renderId;

        public int RenderProbe()
        {
            return ++m_renderId;
        }
    }
}
