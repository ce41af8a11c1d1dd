// Stand-in for the engine's serialization rules: which fields of a script, data class or built-in component are serialized, and type lookup by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();

        void OnAfterDeserialize();
    }

    internal static class SerializedFields
    {
        private const BindingFlags k_declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        internal static bool IsEngineType(Type a_type)
        {
            return a_type.Namespace != null && a_type.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal);
        }

        internal static bool IsList(Type a_type)
        {
            return a_type.IsGenericType && a_type.GetGenericTypeDefinition() == typeof(List<>);
        }

        internal static Type ElementType(Type a_type)
        {
            return a_type.IsArray ? a_type.GetElementType() : IsList(a_type) ? a_type.GetGenericArguments()[0] : null;
        }

        // Built-in engine objects keep all their state; scripts and data classes follow the engine's field rules.
        internal static bool KeepsAllFields(Type a_type)
        {
            return IsEngineType(a_type);
        }

        internal static bool IsSerializable(Type a_type, bool a_inCollection = false)
        {
            if (a_type.IsPrimitive || a_type.IsEnum || a_type == typeof(string) || typeof(Object).IsAssignableFrom(a_type))
            {
                return true;
            }
            Type element = ElementType(a_type);
            if (element != null)
            {
                return !a_inCollection && (a_type.IsArray ? a_type.GetArrayRank() == 1 : true) && IsSerializable(element, true);
            }
            if (a_type.IsInterface || a_type.IsAbstract || typeof(Delegate).IsAssignableFrom(a_type) || a_type.IsPointer)
            {
                return false;
            }
            if (IsEngineType(a_type))
            {
                return !typeof(IEnumerable).IsAssignableFrom(a_type);
            }
            return (a_type.Attributes & TypeAttributes.Serializable) != 0 && !a_type.IsGenericTypeDefinition && a_type.Namespace != "System" && a_type.Namespace?.StartsWith("System.", StringComparison.Ordinal) != true;
        }

        internal static FieldInfo[] Of(Type a_type)
        {
            lock (s_fields)
            {
                if (s_fields.TryGetValue(a_type, out FieldInfo[] cached))
                {
                    return cached;
                }
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = a_type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Transform); t = t.BaseType)
                {
                    bool all = KeepsAllFields(t);
                    foreach (FieldInfo f in t.GetFields(k_declared))
                    {
                        if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        {
                            continue;
                        }
                        // Fields marked [SerializeReference] get no special case here, so fields
                        // of interface or abstract type are dropped; Unity serializes them by
                        // reference.
                        if (all || ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && IsSerializable(f.FieldType)))
                        {
                            list.Add(f);
                        }
                    }
                }
                FieldInfo[] result = list.ToArray();
                s_fields[a_type] = result;
                return result;
            }
        }

        internal static FieldInfo Find(Type a_type, string a_name)
        {
            for (Type t = a_type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(a_name, k_declared);
                if (f != null)
                {
                    return f;
                }
            }
            return null;
        }

        internal static void BeforeSerialize(object a_obj)
        {
            if (a_obj is ISerializationCallbackReceiver r)
            {
                try
                {
                    r.OnBeforeSerialize();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void AfterDeserialize(object a_obj)
        {
            if (a_obj is ISerializationCallbackReceiver r)
            {
                try
                {
                    r.OnAfterDeserialize();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    internal static class TypeFinder
    {
        private static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        internal static Type Find(string a_name)
        {
            lock (s_types)
            {
                if (s_types.TryGetValue(a_name, out Type cached))
                {
                    return cached;
                }
                Type found = Type.GetType(a_name);
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    found = found ?? asm.GetType(a_name);
                }
                if (found == null)
                {
                    LoadReferencedAssemblies();
                    foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        Type[] types;
                        try
                        {
                            types = asm.GetTypes();
                        }
                        catch (ReflectionTypeLoadException e)
                        {
                            types = Array.FindAll(e.Types, t => t != null);
                        }
                        found = found ?? Array.Find(types, t => t.Name == a_name && typeof(Object).IsAssignableFrom(t));
                    }
                }
                s_types[a_name] = found;
                return found;
            }
        }

        /// <summary>
        /// The engine has every script assembly loaded from the start; here they load on first use, so the ones the
        /// loaded assemblies reference are brought in before a type is looked up by name.
        /// </summary>
        private static void LoadReferencedAssemblies()
        {
            var seen = new HashSet<string>();
            var queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            while (queue.Count > 0)
            {
                foreach (AssemblyName reference in queue.Dequeue().GetReferencedAssemblies())
                {
                    if (seen.Add(reference.FullName))
                    {
                        try
                        {
                            queue.Enqueue(Assembly.Load(reference));
                        }
                        catch (System.IO.IOException)
                        {
                        }
                    }
                }
            }
        }
    }
}
