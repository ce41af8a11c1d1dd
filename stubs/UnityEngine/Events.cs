// Stand-in for the engine's UnityEngine.Events: UnityAction delegates and UnityEvent listener lists.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 a_arg0);

    public delegate void UnityAction<T0, T1>(T0 a_arg0, T1 a_arg1);

    public abstract class UnityEventBase
    {
    }

    [System.Serializable]
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> m_listeners = new List<UnityAction>();

        public void AddListener(UnityAction a_call)
        {
            m_listeners.Add(a_call);
        }

        public void RemoveListener(UnityAction a_call)
        {
            m_listeners.Remove(a_call);
        }

        public void RemoveAllListeners()
        {
            m_listeners.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction a in m_listeners.ToArray())
            {
                a();
            }
        }
    }

    [System.Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> m_listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> a_call)
        {
            m_listeners.Add(a_call);
        }

        public void RemoveListener(UnityAction<T0> a_call)
        {
            m_listeners.Remove(a_call);
        }

        public void RemoveAllListeners()
        {
            m_listeners.Clear();
        }

        public void Invoke(T0 a_arg0)
        {
            foreach (UnityAction<T0> a in m_listeners.ToArray())
            {
                a(a_arg0);
            }
        }
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool a_condition, string a_message = null)
        {
            if (!a_condition)
            {
                Debug.LogError("Assertion failed. " + a_message);
            }
        }
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static long GetTotalAllocatedMemoryLong()
        {
            // Reports the size of the .NET garbage-collected heap, whereas Unity's
            // GetTotalAllocatedMemoryLong reports memory held by Unity's own native allocators.
            return System.GC.GetTotalMemory(false);
        }
    }

    public sealed class CustomSampler
    {
        private CustomSampler(string a_name)
        {
            name = a_name;
        }

        public string name { get; }

        public static CustomSampler Create(string a_name)
        {
            return new CustomSampler(a_name);
        }

        /// <summary>
        /// Begin and End do nothing here, while Unity's CustomSampler marks a profiler sample
        /// between them.
        /// </summary>
        public void Begin()
        {
        }

        public void End()
        {
        }
    }
}
