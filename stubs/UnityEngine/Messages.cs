// Stand-in for the engine's script messaging: finds message methods (Awake, Update, SendMessage targets) by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private const BindingFlags k_flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string, bool), MethodInfo> s_cache = new Dictionary<(Type, string, bool), MethodInfo>();

        internal static MethodInfo Find(Type a_type, string a_name, bool a_allowArg)
        {
            lock (s_cache)
            {
                if (s_cache.TryGetValue((a_type, a_name, a_allowArg), out MethodInfo cached))
                {
                    return cached;
                }
                MethodInfo found = null;
                for (Type t = a_type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(k_flags))
                    {
                        if (m.Name == a_name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= (a_allowArg ? 1 : 0))
                        {
                            if (found == null || m.GetParameters().Length < found.GetParameters().Length)
                            {
                                found = m;
                            }
                        }
                    }
                }
                s_cache[(a_type, a_name, a_allowArg)] = found;
                return found;
            }
        }

        internal static object Call(Object a_target, string a_name, object a_value, bool a_allowArg)
        {
            MethodInfo m = Find(a_target.GetType(), a_name, a_allowArg);
            return m == null ? null : Invoke(a_target, m, a_value);
        }

        internal static object Invoke(object a_target, MethodInfo a_method, object a_value)
        {
            ParameterInfo[] ps = a_method.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                object v = a_value;
                if (v == null && ps[0].ParameterType.IsValueType)
                {
                    v = Activator.CreateInstance(ps[0].ParameterType);
                }
                args = new[] { v };
            }
            try
            {
                return a_method.Invoke(a_target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static bool Send(GameObject a_go, string a_name, object a_value)
        {
            if (Object.IsNull(a_go) || !a_go.activeInHierarchy)
            {
                return false;
            }
            bool received = false;
            foreach (Component c in a_go.m_components.ToArray())
            {
                if (c is MonoBehaviour && !c.m_destroyed)
                {
                    MethodInfo m = Find(c.GetType(), a_name, true);
                    if (m != null)
                    {
                        received = true;
                        Invoke(c, m, a_value);
                    }
                }
            }
            return received;
        }
    }
}
