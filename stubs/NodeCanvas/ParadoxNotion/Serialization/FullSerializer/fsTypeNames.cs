// Stand-in for FullSerializer's CSharpName: a type written as C# source names it (keywords, <args>, nested with '.').
using System;
using System.Collections.Generic;
using System.Linq;

namespace ParadoxNotion.Serialization.FullSerializer
{
    public static class fsTypeNames
    {
        private static readonly Dictionary<Type, string> s_keywords = new Dictionary<Type, string>
        {
            { typeof(bool), "bool" }, { typeof(byte), "byte" }, { typeof(sbyte), "sbyte" }, { typeof(char), "char" },
            { typeof(short), "short" }, { typeof(ushort), "ushort" }, { typeof(int), "int" }, { typeof(uint), "uint" },
            { typeof(long), "long" }, { typeof(ulong), "ulong" }, { typeof(float), "float" }, { typeof(double), "double" },
            { typeof(decimal), "decimal" }, { typeof(string), "string" }, { typeof(object), "object" }, { typeof(void), "void" }
        };

        public static string CSharpName(Type a_type)
        {
            string keyword;
            if (s_keywords.TryGetValue(a_type, out keyword)) { return keyword; }

            if (a_type.IsArray)
            {
                return CSharpName(a_type.GetElementType()) + "[" + new string(',', a_type.GetArrayRank() - 1) + "]";
            }

            string name = a_type.IsNested ? CSharpName(a_type.DeclaringType.IsGenericTypeDefinition && a_type.IsGenericType
                ? a_type.DeclaringType.MakeGenericType(a_type.GetGenericArguments().Take(a_type.DeclaringType.GetGenericArguments().Length).ToArray())
                : a_type.DeclaringType) + "." + a_type.Name
                : (string.IsNullOrEmpty(a_type.Namespace) ? a_type.Name : a_type.Namespace + "." + a_type.Name);

            int tick = name.LastIndexOf('`');
            if (tick >= 0 && a_type.IsGenericType)
            {
                int inherited = a_type.IsNested ? a_type.DeclaringType.GetGenericArguments().Length : 0;
                var own = a_type.GetGenericArguments().Skip(inherited).Select(CSharpName);
                name = name.Substring(0, tick) + "<" + string.Join(", ", own) + ">";
            }
            return name;
        }
    }
}
