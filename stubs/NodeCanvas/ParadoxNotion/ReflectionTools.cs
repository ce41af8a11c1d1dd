// Stand-in for ParadoxNotion's ReflectionTools: thin, cached helpers over System.Reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ParadoxNotion
{
    public static class ReflectionTools
    {
        private const BindingFlags k_fieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static Dictionary<string, Type> s_typeMap = new Dictionary<string, Type>();

        public static Type GetType(string a_typeName)
        {
            if (string.IsNullOrEmpty(a_typeName)) { return null; }

            Type type;
            lock (s_typeMap)
            {
                if (s_typeMap.TryGetValue(a_typeName, out type)) { return type; }
            }

            type = Type.GetType(a_typeName, null, (a_assembly, a_name, a_ignoreCase) => FindInAssemblies(a_assembly, a_name), false);
            if (type == null)
            {
                type = FindInAssemblies(null, a_typeName);
            }

            lock (s_typeMap)
            {
                s_typeMap[a_typeName] = type;
            }
            return type;
        }

        private static Type FindInAssemblies(Assembly a_assembly, string a_name)
        {
            if (a_assembly != null)
            {
                var found = a_assembly.GetType(a_name, false);
                if (found != null) { return found; }
            }

            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var found = assembly.GetType(a_name, false);
                if (found != null) { return found; }
            }
            return null;
        }

        public static T RTGetAttribute<T>(MemberInfo a_member, bool a_inherited) where T : Attribute
        {
            return a_member == null ? null : (T)a_member.GetCustomAttribute(typeof(T), a_inherited);
        }

        public static bool RTIsDefined<T>(MemberInfo a_member, bool a_inherited) where T : Attribute
        {
            return a_member != null && a_member.IsDefined(typeof(T), a_inherited);
        }

        public static FieldInfo[] RTGetFields(Type a_type, BindingFlags a_flags = BindingFlags.Default)
        {
            return a_type.GetFields(k_fieldFlags | a_flags);
        }

        public static Type[] RTGetGenericArguments(Type a_type)
        {
            if (a_type.IsArray) { return new Type[] { a_type.GetElementType() }; }
            return a_type.GetGenericArguments();
        }

        public static bool RTIsArray(Type a_type)
        {
            return a_type.IsArray;
        }

        public static bool RTIsAssignableFrom(Type a_type, Type a_other)
        {
            return a_type.IsAssignableFrom(a_other);
        }

        public static bool RTIsSubclassOf(Type a_type, Type a_other)
        {
            return a_type.IsSubclassOf(a_other);
        }

        public static Type RTMakeGenericType(Type a_type, params Type[] a_arguments)
        {
            return a_type.MakeGenericType(a_arguments);
        }
    }
}
