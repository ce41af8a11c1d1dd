/*
 * Gathers every BBParameter reachable from an object by reflecting over its fields, including
 * those inside lists and nested objects. A plan is built once per type and cached in a static
 * dictionary. Each plan is a BBParameterEnumerator holding Field entries for its own declared
 * fields, plus a link to the plan for its base type. Enumeration walks the object's own fields and
 * then the base chain, appending into a buffer. Some values are resolved through the plan of their
 * runtime type rather than their declared type. A null single BBParameter field may be
 * instantiated and written back into the object while it is walked.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ParadoxNotion;

namespace NodeCanvas.Framework
{

    public class BBParameterEnumerator
    {

        private enum FieldType
        {
            None,
            Parameter,
            Object,
            Dynamic,
        }

        /// <summary>
        /// Carries only whether a null single-parameter field may be filled with a new instance
        /// during enumeration.
        /// </summary>
        private class Parameter
        {
            private bool m_canCreateInstance;

            public Parameter(bool a_canCreateInstance)
            {
                m_canCreateInstance = a_canCreateInstance;
            }

            public bool CanCreateInstance { get { return m_canCreateInstance; } }
        }

        /// <summary>
        /// Used where the declared type is a base of other types in the assembly. The plan is
        /// looked up from each value's runtime type, so fields declared only on subclasses are
        /// still found. This costs one dictionary lookup per value.
        /// </summary>
        private class Dynamic
        {
            public Dynamic() { }

            public void Enumerate(object a_object, BetterList<BBParameter> a_results)
            {
                if (a_object != null)
                {
                    var enumerator = Get(a_object.GetType());

                    if (!enumerator.IsEmpty)
                    {
                        enumerator.Enumerate(a_object, a_results);
                    }
                }
            }
        }

        /// <summary>
        /// Pairs one reflected field with how to walk it. m_data holds the Parameter,
        /// BBParameterEnumerator or Dynamic that matches m_type, and m_isList says whether the
        /// value is walked as a whole or entry by entry.
        /// </summary>
        private class Field
        {
            private FieldInfo m_field;
            private FieldType m_type;
            private object m_data;
            private bool m_isList;

            public Field(FieldInfo a_field, Parameter a_parameter, bool a_isList)
            {
                m_field = a_field;
                m_type = FieldType.Parameter;
                m_data = a_parameter;
                m_isList = a_isList;
            }

            public Field(FieldInfo a_field, BBParameterEnumerator a_enumerator, bool a_isList)
            {
                m_field = a_field;
                m_type = FieldType.Object;
                m_data = a_enumerator;
                m_isList = a_isList;
            }

            public Field(FieldInfo a_field, Dynamic a_dynamic, bool a_isList)
            {
                m_field = a_field;
                m_type = FieldType.Dynamic;
                m_data = a_dynamic;
                m_isList = a_isList;
            }

            public void Enumerate(object a_object, BetterList<BBParameter> a_results)
            {
                if (m_field == null || a_object == null) { return; }

                // The value is read once and reused by every branch. In the Parameter branch it
                // may be replaced by a freshly created instance.
                var fieldValue = m_field.GetValue(a_object);

                switch (m_type)
                {
                    case FieldType.Parameter:
                        {
                            var parameter = m_data as Parameter;

                            if (parameter != null)
                            {
                                if (m_isList)
                                {
                                    // Entries that are null or not BBParameters are skipped. No
                                    // instances are created inside lists.
                                    var list = fieldValue as System.Collections.IList;

                                    if (list != null)
                                    {
                                        var listCount = list.Count;

                                        for (int i = 0; i < listCount; i++)
                                        {
                                            var fieldListValue = list[i] as BBParameter;

                                            if (fieldListValue != null)
                                            {
                                                a_results.Add(fieldListValue);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Only a null single field whose plan allowed creation is
                                    // filled. The new object is stored back on a_object, so a
                                    // later enumeration reads the same instance.
                                    if (fieldValue == null && parameter.CanCreateInstance)
                                    {
                                        fieldValue = Activator.CreateInstance(m_field.FieldType);

                                        m_field.SetValue(a_object, fieldValue);
                                    }

                                    if (fieldValue != null)
                                    {
                                        // The field's type was checked as assignable to
                                        // BBParameter in Build, so this cast does not yield null
                                        // for a non-null value.
                                        a_results.Add(fieldValue as BBParameter);
                                    }
                                }
                            }
                        }
                        break;
                    case FieldType.Object:
                        // Null values and null list entries are skipped. The nested plan is the
                        // one for the declared or element type, so fields added by a subclass of
                        // that type are not visited here.
                        if (fieldValue != null)
                        {
                            var enumerator = m_data as BBParameterEnumerator;

                            if (enumerator != null)
                            {
                                if (m_isList)
                                {
                                    var list = fieldValue as System.Collections.IList;

                                    if (list != null)
                                    {
                                        var listCount = list.Count;

                                        for (int i = 0; i < listCount; i++)
                                        {
                                            var fieldListValue = list[i];

                                            if (fieldListValue != null)
                                            {
                                                enumerator.Enumerate(fieldListValue, a_results);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    enumerator.Enumerate(fieldValue, a_results);
                                }
                            }
                        }
                        break;
                    case FieldType.Dynamic:
                        if (fieldValue != null)
                        {
                            var dynamicField = m_data as Dynamic;

                            if (dynamicField != null)
                            {
                                if (m_isList)
                                {
                                    var list = fieldValue as System.Collections.IList;

                                    if (list != null)
                                    {
                                        var listCount = list.Count;

                                        for (int i = 0; i < listCount; i++)
                                        {
                                            var fieldListValue = list[i];

                                            if (fieldListValue != null)
                                            {
                                                dynamicField.Enumerate(fieldListValue, a_results);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    dynamicField.Enumerate(fieldValue, a_results);
                                }
                            }
                        }
                        break;
                    default:
                        throw new System.NotSupportedException();
                }
            }
        }


        /// <summary>
        /// Filled lazily by Get. Entries are added and not removed by this code, and the cache is
        /// shared by every caller.
        /// </summary>
        private static Dictionary<Type, BBParameterEnumerator> m_enumeratorsByType = new Dictionary<Type, BBParameterEnumerator>();
        private static BetterList<BBParameter> m_results = new BetterList<BBParameter>();

        private static Assembly m_assembly;
        /// <summary>
        /// Built on first use by IsDynamic and kept for the life of the process.
        /// </summary>
        private static HashSet<Type> m_dynamicTypes;

        private Type m_type;
        private Field[] m_fields;
        private BBParameterEnumerator m_baseEnumerator;
        /// <summary>
        /// Set in Build whenever a Field is added. Dynamic fields set it even though their values
        /// may contain nothing.
        /// </summary>
        private bool m_hasAnyParameters;

        private BBParameterEnumerator(Type a_type)
        {
            m_type = a_type;
        }

        /// <summary>
        /// An enumerator is empty only when it has no fields of its own and its whole base chain is
        /// empty. Build and Enumerate use this to drop or skip plans that could add nothing.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return (!m_hasAnyParameters && (m_baseEnumerator == null || m_baseEnumerator.IsEmpty));
            }
        }

        public static void StaticReset()
        {
            m_results.Release();
        }

        /// <summary>
        /// a_object must not be null. Because this is an iterator, nothing is gathered until the
        /// first MoveNext. Each enumeration gathers into its own buffer, which is cleared once the
        /// last item has been yielded.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<BBParameter> Enumerate(object a_object)
        {
            var enumerator = Get(a_object.GetType());

            var results = new BetterList<BBParameter>();

            enumerator.Enumerate(a_object, results);

            for (int i = 0; i < results.size; ++i)
            {
                yield return results[i];
            }

            results.Clear();
        }

        /// <summary>
        /// The new enumerator is cached before Build runs. A type that refers to itself, directly
        /// or through its fields, therefore gets the same still-building instance back instead of
        /// recursing without end.
        /// </summary>
        private static BBParameterEnumerator Get(Type a_type)
        {
            BBParameterEnumerator enumerator;

            if (!m_enumeratorsByType.TryGetValue(a_type, out enumerator))
            {
                enumerator = new BBParameterEnumerator(a_type);

                m_enumeratorsByType.Add(a_type, enumerator);

                enumerator.Build();
            }

            return enumerator;
        }

        /// <summary>
        /// Treats a type as dynamic if some type in this assembly derives directly from it,
        /// ignoring generic bases and bases assignable to UnityEngine.Object. For example, if the
        /// assembly has A : Shape, then Shape is in the set. System.Object is always included,
        /// because BBParameterEnumerator itself derives directly from it.
        /// </summary>
        private static bool IsDynamic(Type a_type)
        {
            if (m_dynamicTypes == null)
            {
                if (m_assembly == null)
                {
                    m_assembly = Assembly.GetAssembly(typeof(BBParameterEnumerator));
                }

                var hashSet = new HashSet<Type>();

                var objectType = typeof(UnityEngine.Object);

                var types = m_assembly.GetTypes();

                for (int i = 0, iMax = types.Length; i < iMax; ++i)
                {
                    var type = types[i];

                    var baseType = type.BaseType;

                    if (baseType != null && !baseType.IsGenericType)
                    {
                        if (!objectType.IsAssignableFrom(baseType))
                        {
                            hashSet.Add(baseType);
                        }
                    }
                }

                m_dynamicTypes = new HashSet<Type>(hashSet);
            }

            return m_dynamicTypes.Contains(a_type);
        }

        /// <summary>
        /// Own fields come before base-class fields, so results list derived-level parameters ahead
        /// of inherited ones.
        /// </summary>
        private void Enumerate(object a_object, BetterList<BBParameter> a_results)
        {
            for (int i = 0; i < m_fields.Length; ++i)
            {
                m_fields[i].Enumerate(a_object, a_results);
            }

            if (m_baseEnumerator != null && !m_baseEnumerator.IsEmpty)
            {
                m_baseEnumerator.Enumerate(a_object, a_results);
            }
        }

        /// <summary>
        /// Walks up the base types and returns the first generic argument found. For class MyList :
        /// List&lt;BBParameter&lt;int&gt;&gt;, MyList has no arguments, so the result comes from
        /// its base: BBParameter&lt;int&gt;. A non-generic list such as ArrayList yields null.
        /// </summary>
        private static Type GetListElementType(Type a_type)
        {
            for (var type = a_type; type != null; type = type.BaseType)
            {
                var arguments = ReflectionTools.RTGetGenericArguments(type);

                if (arguments.Length > 0) { return arguments[0]; }
            }

            return null;
        }

        private void Build()
        {
            var fields = new List<Field>();

            var parameterType = typeof(BBParameter);
            var listType = typeof(System.Collections.IList);
            var objectType = typeof(UnityEngine.Object);

            // Only fields declared on m_type are read here. Inherited fields are reached through
            // m_baseEnumerator, which is why the base chain is built at the end.
            var typeFields = ReflectionTools.RTGetFields(m_type, System.Reflection.BindingFlags.DeclaredOnly);

            for (int i = 0; i < typeFields.Length; ++i)
            {
                var typeField = typeFields[i];

                var fieldType = typeField.FieldType;

                if (ReflectionTools.RTIsAssignableFrom(parameterType, fieldType))
                {
                    // The result decides whether a null value may be created later. It is decided
                    // by RTIsSubclassOf against BBParameter itself.
                    var isSubclass = ReflectionTools.RTIsSubclassOf(fieldType, parameterType);

                    var parameter = new Parameter(isSubclass);

                    var field = new Field(typeField, parameter, false);

                    fields.Add(field);

                    m_hasAnyParameters = true;
                }
                else if (ReflectionTools.RTIsAssignableFrom(listType, fieldType) && !ReflectionTools.RTIsArray(fieldType))
                {
                    // The element type is taken from the first generic argument of the type or its
                    // nearest generic base, for example BBParameter<int> for a List<BBParameter<int>>.
                    var listElementType = GetListElementType(fieldType);

                    // Lists whose element type cannot be found from generic arguments are ignored.
                    if (listElementType == null) { continue; }

                    if (ReflectionTools.RTIsAssignableFrom(parameterType, listElementType))
                    {
                        var parameter = new Parameter(false);

                        var field = new Field(typeField, parameter, true);

                        fields.Add(field);

                        m_hasAnyParameters = true;
                    }
                    else if (!ReflectionTools.RTIsAssignableFrom(objectType, listElementType))
                    {
                        if (IsDynamic(listElementType))
                        {
                            var dynamicField = new Dynamic();

                            var field = new Field(typeField, dynamicField, true);

                            fields.Add(field);

                            m_hasAnyParameters = true;
                        }
                        else
                        {
                            var enumerator = Get(listElementType);

                            // Nested plans that turn out empty are not stored, so their fields are
                            // never read during enumeration.
                            if (!enumerator.IsEmpty)
                            {
                                var field = new Field(typeField, enumerator, true);

                                fields.Add(field);

                                m_hasAnyParameters = true;
                            }
                        }
                    }
                }
                else if (ReflectionTools.RTIsDefined<IncludeParseVariablesAttribute>(typeField, false))
                {
                    if (IsDynamic(fieldType))
                    {
                        var dynamicField = new Dynamic();

                        var field = new Field(typeField, dynamicField, false);

                        fields.Add(field);

                        m_hasAnyParameters = true;
                    }
                    else
                    {
                        var enumerator = Get(fieldType);

                        if (!enumerator.IsEmpty)
                        {
                            var field = new Field(typeField, enumerator, false);

                            fields.Add(field);

                            m_hasAnyParameters = true;
                        }
                    }
                }
            }

            m_fields = fields.ToArray();

            // IsDynamic may already have set this; otherwise it is loaded here for the base-type
            // check below.
            if (m_assembly == null)
            {
                m_assembly = Assembly.GetAssembly(typeof(BBParameterEnumerator));
            }

            // The base chain continues only while the base type lives in the same assembly as this
            // class and is not Task. For example, a base of System.Object is in another assembly,
            // so the chain stops there.
            var baseType = m_type.BaseType;

            if (baseType != null)
            {
                if (baseType.Assembly == m_assembly)
                {
                    if (baseType != typeof(Task))
                    {
                        m_baseEnumerator = Get(baseType);
                    }
                }
            }
        }
    }
}
