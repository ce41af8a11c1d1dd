// Stand-in for the engine's MonoBehaviour.Invoke scheduler: calls methods by name after a delay in scaled time.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Invokes
    {
        private sealed class Entry
        {
            internal MonoBehaviour m_owner;
            internal string m_method;
            internal float m_due;
            internal float m_repeat;
            internal int m_frame;
            internal bool m_cancelled;
        }

        private static readonly List<Entry> s_entries = new List<Entry>();

        internal static void Add(MonoBehaviour a_owner, string a_method, float a_time, float a_repeat)
        {
            s_entries.Add(new Entry { m_owner = a_owner, m_method = a_method, m_due = Time.time + a_time, m_repeat = a_repeat, m_frame = Time.frameCount });
        }

        internal static void Cancel(MonoBehaviour a_owner, string a_method)
        {
            foreach (Entry e in s_entries)
            {
                if (ReferenceEquals(e.m_owner, a_owner) && (a_method == null || e.m_method == a_method))
                {
                    e.m_cancelled = true;
                }
            }
        }

        internal static bool IsInvoking(MonoBehaviour a_owner, string a_method)
        {
            return s_entries.Exists(e => !e.m_cancelled && ReferenceEquals(e.m_owner, a_owner) && (a_method == null || e.m_method == a_method));
        }

        internal static void Run()
        {
            foreach (Entry e in s_entries.ToArray())
            {
                if (e.m_cancelled || Time.frameCount <= e.m_frame || Time.time < e.m_due)
                {
                    continue;
                }
                if (Object.IsNull(e.m_owner))
                {
                    e.m_cancelled = true;
                    continue;
                }
                if (e.m_repeat > 0f)
                {
                    e.m_due += e.m_repeat;
                }
                else
                {
                    e.m_cancelled = true;
                }
                MethodInfo m = Messages.Find(e.m_owner.GetType(), e.m_method, false);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.m_owner.GetType().Name + "." + e.m_method + " couldn't be called.");
                    continue;
                }
                Messages.Invoke(e.m_owner, m, null);
            }
            s_entries.RemoveAll(e => e.m_cancelled || Object.IsNull(e.m_owner));
        }

        internal static void Clear()
        {
            s_entries.Clear();
        }
    }
}
