// Stand-in helper for the engine's shader property storage: values kept by property id, shared by Material, MaterialPropertyBlock and Shader globals.
using System.Collections.Generic;

namespace UnityEngine
{
    internal sealed class ShaderPropertySheet
    {
        private readonly Dictionary<int, object> m_values = new Dictionary<int, object>();

        public bool Has(int a_id)
        {
            return m_values.ContainsKey(a_id);
        }

        public void Set(int a_id, object a_value)
        {
            m_values[a_id] = a_value;
        }

        public T Get<T>(int a_id)
        {
            object value;
            return m_values.TryGetValue(a_id, out value) && value is T ? (T)value : default(T);
        }

        public void Clear()
        {
            m_values.Clear();
        }

        public void CopyFrom(ShaderPropertySheet a_other)
        {
            foreach (KeyValuePair<int, object> pair in a_other.m_values)
            {
                m_values[pair.Key] = pair.Value;
            }
        }
    }
}
