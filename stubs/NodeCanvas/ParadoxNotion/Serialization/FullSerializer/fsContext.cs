// Stand-in for FullSerializer's fsContext: objects shared with converters, one per type.
using System;
using System.Collections.Generic;

namespace ParadoxNotion.Serialization.FullSerializer
{
    public sealed class fsContext
    {
        private readonly Dictionary<Type, object> m_contextObjects = new Dictionary<Type, object>();

        public void Reset()
        {
            m_contextObjects.Clear();
        }

        public void Set<T>(T a_obj)
        {
            m_contextObjects[typeof(T)] = a_obj;
        }

        public T Get<T>()
        {
            object val;
            // This stub returns default(T) for a type never set; FullSerializer throws
            // InvalidOperationException.
            return m_contextObjects.TryGetValue(typeof(T), out val) ? (T)val : default(T);
        }
    }
}
