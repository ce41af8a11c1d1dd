// Stand-in for the engine's UnityEngine.Playables.PlayableGraph and AnimationPlayableUtilities: a graph handle that is valid until destroyed; nothing is evaluated.
namespace UnityEngine.Playables
{
    public struct PlayableGraph
    {
        private Handle m_handle;

        public static PlayableGraph Create()
        {
            return new PlayableGraph { m_handle = new Handle() };
        }

        public bool IsValid()
        {
            return m_handle != null && !m_handle.destroyed;
        }

        public void Stop()
        {
        }

        public void Destroy()
        {
            if (m_handle != null)
            {
                m_handle.destroyed = true;
            }
        }

        private sealed class Handle
        {
            public bool destroyed;
        }
    }

    public static class AnimationPlayableUtilities
    {
        /// <summary>
        /// The animator and clip are ignored and the graph only becomes valid, whereas Unity also
        /// connects the clip to the animator and starts playing it.
        /// </summary>
        public static void PlayClip(Animator a_animator, AnimationClip a_clip, out PlayableGraph a_graph)
        {
            a_graph = PlayableGraph.Create();
        }
    }
}
