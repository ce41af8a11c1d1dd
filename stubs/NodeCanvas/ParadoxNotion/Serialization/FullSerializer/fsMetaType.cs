// Stand-in for FullSerializer's fsMetaType/fsMetaProperty: the serialized members of a type, most
// derived type first; public or [SerializeField] fields and auto-properties, minus ignored ones.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace ParadoxNotion.Serialization.FullSerializer
{
    public class fsMetaProperty
    {
        private readonly MemberInfo m_member;

        internal fsMetaProperty(MemberInfo a_member, Type a_storageType, string a_jsonName)
        {
            m_member = a_member;
            StorageType = a_storageType;
            JsonName = a_jsonName;
        }

        public Type StorageType { get; private set; }
        public string JsonName { get; private set; }
        public string MemberName { get { return m_member.Name; } }
        public MemberInfo MemberInfo { get { return m_member; } }

        public object Read(object a_context)
        {
            var field = m_member as FieldInfo;
            return field != null ? field.GetValue(a_context) : ((PropertyInfo)m_member).GetValue(a_context, null);
        }

        public void Write(object a_context, object a_value)
        {
            var field = m_member as FieldInfo;
            if (field != null)
            {
                field.SetValue(a_context, a_value);
                return;
            }

            var property = (PropertyInfo)m_member;
            if (property.CanWrite)
            {
                property.SetValue(a_context, a_value, null);
            }
        }
    }

    public class fsMetaType
    {
        private const BindingFlags k_declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<Type, fsMetaType> s_metaTypes = new Dictionary<Type, fsMetaType>();

        public Type ReflectedType { get; private set; }
        public fsMetaProperty[] Properties { get; private set; }

        private fsMetaType(fsConfig a_config, Type a_type)
        {
            ReflectedType = a_type;
            var properties = new List<fsMetaProperty>();
            if (!a_type.IsPrimitive && !a_type.IsEnum && !a_type.IsArray)
            {
                CollectProperties(a_config ?? new fsConfig(), properties, a_type);
            }
            Properties = properties.ToArray();
        }

        /// <summary>
        /// The cache is keyed by type alone, so the config passed on the first call for a type
        /// decides its properties for every later call. FullSerializer keeps a separate cache for
        /// each config.
        /// </summary>
        public static fsMetaType Get(fsConfig a_config, Type a_type)
        {
            lock (s_metaTypes)
            {
                fsMetaType metaType;
                if (!s_metaTypes.TryGetValue(a_type, out metaType))
                {
                    metaType = new fsMetaType(a_config, a_type);
                    s_metaTypes[a_type] = metaType;
                }
                return metaType;
            }
        }

        private static void CollectProperties(fsConfig a_config, List<fsMetaProperty> a_properties, Type a_type)
        {
            if (a_type == null || a_type == typeof(object) || a_type.Namespace == "UnityEngine" && a_type.Name == "Object") { return; }

            foreach (var field in a_type.GetFields(k_declared))
            {
                if (field.IsDefined(typeof(CompilerGeneratedAttribute), false) || typeof(Delegate).IsAssignableFrom(field.FieldType)) { continue; }
                if (HasAny(field, a_config.IgnoreSerializeAttributes)) { continue; }
                if (field.IsPublic || HasAny(field, a_config.SerializeAttributes))
                {
                    a_properties.Add(new fsMetaProperty(field, field.FieldType, JsonNameOf(field)));
                }
            }

            foreach (var property in a_type.GetProperties(k_declared))
            {
                if (property.GetIndexParameters().Length > 0 || HasAny(property, a_config.IgnoreSerializeAttributes)) { continue; }
                var getter = property.GetGetMethod(true);
                bool isAuto = getter != null && property.CanWrite && getter.IsDefined(typeof(CompilerGeneratedAttribute), false);
                if (HasAny(property, a_config.SerializeAttributes) || isAuto && getter.IsPublic)
                {
                    a_properties.Add(new fsMetaProperty(property, property.PropertyType, JsonNameOf(property)));
                }
            }

            CollectProperties(a_config, a_properties, a_type.BaseType);
        }

        private static bool HasAny(MemberInfo a_member, Type[] a_attributes)
        {
            return a_attributes.Any(a => a_member.IsDefined(a, true));
        }

        private static string JsonNameOf(MemberInfo a_member)
        {
            var attribute = a_member.GetCustomAttribute<fsPropertyAttribute>(true);
            return attribute != null && !string.IsNullOrEmpty(attribute.Name) ? attribute.Name : a_member.Name;
        }

        public bool HasDefaultConstructor
        {
            get { return ReflectedType.IsValueType || ReflectedType.GetConstructor(k_declared & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null; }
        }

        public bool IsDefaultConstructorPublic
        {
            get { return ReflectedType.IsValueType || ReflectedType.GetConstructor(Type.EmptyTypes) != null; }
        }

        public object CreateInstance()
        {
            if (ReflectedType.IsInterface || ReflectedType.IsAbstract)
            {
                // FullSerializer throws a plain Exception here. This stub throws
                // InvalidOperationException, so handlers that catch only the plain type still
                // catch it, but handlers that catch only InvalidOperationException behave
                // differently.
                throw new InvalidOperationException("Cannot create an instance of the interface or abstract type " + ReflectedType);
            }

            if (ReflectedType == typeof(string)) { return string.Empty; }

            if (ReflectedType.IsArray) { return Array.CreateInstance(ReflectedType.GetElementType(), 0); }

            if (typeof(UnityEngine.ScriptableObject).IsAssignableFrom(ReflectedType))
            {
                return UnityEngine.ScriptableObject.CreateInstance(ReflectedType);
            }

            if (!HasDefaultConstructor)
            {
                return RuntimeHelpers.GetUninitializedObject(ReflectedType);
            }

            return Activator.CreateInstance(ReflectedType, true);
        }
    }
}
