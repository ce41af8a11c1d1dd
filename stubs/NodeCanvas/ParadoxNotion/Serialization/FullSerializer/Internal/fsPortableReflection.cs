// Stand-in for FullSerializer's fsPortableReflection: declared members of a type, all visibilities.
using System;
using System.Reflection;

namespace ParadoxNotion.Serialization.FullSerializer.Internal
{
    public static class fsPortableReflection
    {
        private const BindingFlags k_declaredOnly = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;

        public static FieldInfo[] GetDeclaredFields(Type a_type)
        {
            return a_type.GetFields(k_declaredOnly);
        }

        public static MethodInfo[] GetDeclaredMethods(Type a_type)
        {
            return a_type.GetMethods(k_declaredOnly);
        }
    }
}
