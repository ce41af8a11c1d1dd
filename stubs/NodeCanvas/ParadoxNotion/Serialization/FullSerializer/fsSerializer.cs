// Stand-in for FullSerializer's fsSerializer: object graph <-> fsData through direct converters,
// converters, processors, "$type" for inheritance and "$id"/"$ref" for shared references.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ParadoxNotion.Serialization.FullSerializer.Internal;

namespace ParadoxNotion.Serialization.FullSerializer
{
    public class fsSerializer
    {
        public const string Key_ObjectReference = "$ref";
        public const string Key_ObjectDefinition = "$id";
        public const string Key_InstanceType = "$type";
        public const string Key_Content = "$content";

        private const string k_registrarTypeName = "ParadoxNotion.Serialization.FullSerializer.fsConverterRegistrar";
        private const string k_projectNamespace = "ParadoxNotion.Serialization";

        private static readonly Lazy<List<Type>> s_projectConverterTypes = new Lazy<List<Type>>(ProjectConverterTypes);

        private readonly Dictionary<Type, fsDirectConverter> m_directConverters = new Dictionary<Type, fsDirectConverter>();
        private readonly List<fsConverter> m_converters = new List<fsConverter>();
        private readonly List<fsObjectProcessor> m_processors = new List<fsObjectProcessor>();
        private readonly Dictionary<Type, fsBaseConverter> m_cachedConverters = new Dictionary<Type, fsBaseConverter>();
        private readonly Dictionary<object, int> m_writtenIds = new Dictionary<object, int>(ReferenceComparer.Instance);
        private readonly Dictionary<int, object> m_readObjects = new Dictionary<int, object>();
        private int m_depth;

        public fsContext Context;
        public fsConfig Config;

        public fsSerializer()
        {
            Context = new fsContext();
            Config = new fsConfig();

            AddConverter(new fsReflectedConverter());
            AddConverter(new fsDictionaryConverter());
            AddConverter(new fsListConverter());
            AddConverter(new fsTypeConverter());
            AddConverter(new fsEnumConverter());
            AddConverter(new fsPrimitiveConverter());
            AddProcessor(new fsSerializationCallbackReceiverProcessor());

            foreach (var type in s_projectConverterTypes.Value)
            {
                var instance = Activator.CreateInstance(type);
                if (instance is fsBaseConverter)
                {
                    AddConverter((fsBaseConverter)instance);
                }
                else
                {
                    AddProcessor((fsObjectProcessor)instance);
                }
            }
        }

        /// <summary>
        /// The converters fsConverterRegistrar lists (its own reflection over its Register_ members),
        /// then the project's converters and processors in ParadoxNotion.Serialization, base types first.
        /// </summary>
        private static List<Type> ProjectConverterTypes()
        {
            var assembly = typeof(fsSerializer).Assembly;
            var result = new List<Type>();
            var registrar = assembly.GetType(k_registrarTypeName, false);
            if (registrar != null)
            {
                try
                {
                    var listed = registrar.GetField("Converters", BindingFlags.Public | BindingFlags.Static).GetValue(null) as List<Type>;
                    if (listed != null) { result.AddRange(listed); }
                }
                catch (TypeInitializationException)
                {
                }
            }

            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }

            var own = types.Where(t => t.Namespace != null && t.Namespace.StartsWith(k_projectNamespace) &&
                                       t.Namespace != typeof(fsPrimitiveConverter).Namespace &&
                                       (registrar == null || !t.Namespace.EndsWith(".Speedup")) &&
                                       (typeof(fsBaseConverter).IsAssignableFrom(t) || typeof(fsObjectProcessor).IsAssignableFrom(t)))
                           .OrderBy(Depth);
            result.AddRange(own);

            return result.Where(t => !t.IsAbstract && !t.ContainsGenericParameters && t.GetConstructor(Type.EmptyTypes) != null && IsCurrent(t)).Distinct().ToList();
        }

        /// <summary>
        /// An AOT converter is used only while the model still has the members it was generated for.
        /// </summary>
        private static bool IsCurrent(Type a_converterType)
        {
            if (!typeof(fsIAotConverter).IsAssignableFrom(a_converterType)) { return true; }
            try
            {
                var converter = (fsIAotConverter)Activator.CreateInstance(a_converterType);
                return fsAotCompilationManager.IsAotModelUpToDate(fsMetaType.Get(new fsConfig(), converter.ModelType), converter);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static int Depth(Type a_type)
        {
            int depth = 0;
            for (var t = a_type; t != null; t = t.BaseType) { depth++; }
            return depth;
        }

        public void AddConverter(fsBaseConverter a_converter)
        {
            a_converter.Serializer = this;
            var direct = a_converter as fsDirectConverter;
            // A converter that is neither an fsDirectConverter nor an fsConverter is silently left
            // unregistered here. FullSerializer throws InvalidOperationException for such a
            // converter.
            if (direct != null)
            {
                m_directConverters[direct.ModelType] = direct;
            }
            else if (a_converter is fsConverter)
            {
                m_converters.Insert(0, (fsConverter)a_converter);
            }
            m_cachedConverters.Clear();
        }

        public void AddProcessor(fsObjectProcessor a_processor)
        {
            m_processors.Add(a_processor);
        }

        private fsBaseConverter GetConverter(Type a_type, Type a_overrideConverterType)
        {
            if (a_overrideConverterType != null)
            {
                var overrideConverter = (fsBaseConverter)Activator.CreateInstance(a_overrideConverterType);
                overrideConverter.Serializer = this;
                return overrideConverter;
            }

            fsBaseConverter converter;
            if (m_cachedConverters.TryGetValue(a_type, out converter)) { return converter; }

            fsDirectConverter direct;
            if (m_directConverters.TryGetValue(a_type, out direct))
            {
                converter = direct;
            }
            else
            {
                converter = m_converters.First(c => c.CanProcess(a_type));
            }
            m_cachedConverters[a_type] = converter;
            return converter;
        }

        private List<fsObjectProcessor> GetProcessors(Type a_type)
        {
            return m_processors.Where(p => p.CanProcess(a_type)).ToList();
        }

        public fsResult TrySerialize<T>(T a_instance, out fsData a_data)
        {
            return TrySerialize(typeof(T), a_instance, out a_data);
        }

        public fsResult TryDeserialize<T>(fsData a_data, ref T a_instance)
        {
            object storage = a_instance;
            var result = TryDeserialize(a_data, typeof(T), ref storage);
            // After a failed deserialize, a partly built value is still written back whenever it
            // is a T. FullSerializer assigns the value only on success.
            if (result.Succeeded || storage is T)
            {
                a_instance = (T)storage;
            }
            return result;
        }

        public fsResult TrySerialize(Type storageType, object instance, out fsData data)
        {
            return TrySerialize(storageType, null, instance, out data);
        }

        public fsResult TrySerialize(Type storageType, Type overrideConverterType, object instance, out fsData data)
        {
            storageType = Nullable.GetUnderlyingType(storageType) ?? storageType;
            if (m_depth++ == 0) { m_writtenIds.Clear(); }
            try
            {
                var processors = GetProcessors(instance == null ? storageType : instance.GetType());
                foreach (var processor in processors) { processor.OnBeforeSerialize(storageType, instance); }

                if (ReferenceEquals(instance, null))
                {
                    data = new fsData();
                    foreach (var processor in processors) { processor.OnAfterSerialize(storageType, instance, ref data); }
                    return fsResult.Success;
                }

                var instanceType = instance.GetType();
                var converter = GetConverter(instanceType, overrideConverterType);
                bool cycles = converter.RequestCycleSupport(instanceType);
                int id = 0;
                if (cycles)
                {
                    if (m_writtenIds.TryGetValue(instance, out id))
                    {
                        data = fsData.CreateDictionary();
                        data.AsDictionary[Key_ObjectReference] = new fsData(id.ToString());
                        return fsResult.Success;
                    }
                    id = m_writtenIds.Count + 1;
                    m_writtenIds[instance] = id;
                }

                var result = converter.TrySerialize(instance, out data, instanceType);
                if (result.Failed) { return result; }

                if (instanceType != storageType && GetConverter(storageType, overrideConverterType).RequestInheritanceSupport(storageType))
                {
                    EnsureDictionary(ref data);
                    data.AsDictionary[Key_InstanceType] = new fsData(instanceType.FullName);
                }
                // Every object whose converter asks for cycle support gets a "$id" here, even if
                // nothing references it. FullSerializer writes "$id" only on objects that a later
                // "$ref" actually points to.
                if (cycles)
                {
                    EnsureDictionary(ref data);
                    data.AsDictionary[Key_ObjectDefinition] = new fsData(id.ToString());
                }

                foreach (var processor in processors) { processor.OnAfterSerialize(storageType, instance, ref data); }
                return result;
            }
            finally
            {
                m_depth--;
            }
        }

        private static void EnsureDictionary(ref fsData a_data)
        {
            if (a_data.IsDictionary) { return; }
            var content = a_data;
            a_data = fsData.CreateDictionary();
            a_data.AsDictionary[Key_Content] = content;
        }

        public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
        {
            return TryDeserialize(data, storageType, null, ref result);
        }

        public fsResult TryDeserialize(fsData data, Type storageType, Type overrideConverterType, ref object result)
        {
            storageType = Nullable.GetUnderlyingType(storageType) ?? storageType;
            if (m_depth++ == 0) { m_readObjects.Clear(); }
            try
            {
                var processors = GetProcessors(storageType);
                for (int i = 0; i < processors.Count; i++) { processors[i].OnBeforeDeserialize(storageType, ref data); }

                if (data == null || data.IsNull)
                {
                    result = storageType.IsValueType ? Activator.CreateInstance(storageType) : null;
                    foreach (var processor in processors) { processor.OnAfterDeserialize(storageType, result); }
                    return fsResult.Success;
                }

                // Only "$ref", "$type", "$content" and "$id" are read here. A "$version" entry,
                // which FullSerializer uses to migrate versioned types, gets no special handling
                // in this stub.
                Dictionary<string, fsData> dict = data.IsDictionary ? data.AsDictionary : null;
                fsData entry;
                if (dict != null && dict.TryGetValue(Key_ObjectReference, out entry))
                {
                    object referenced;
                    if (m_readObjects.TryGetValue(int.Parse(entry.AsString), out referenced))
                    {
                        result = referenced;
                        return fsResult.Success;
                    }
                    return fsResult.Fail("Unknown object reference " + entry.AsString);
                }

                var objectType = storageType;
                var outcome = fsResult.Success;
                if (dict != null && dict.TryGetValue(Key_InstanceType, out entry))
                {
                    var instanceType = entry.IsString ? ReflectionTools.GetType(entry.AsString) : null;
                    if (instanceType != null && storageType.IsAssignableFrom(instanceType))
                    {
                        objectType = instanceType;
                    }
                    else
                    {
                        outcome += fsResult.Warn("Type " + (entry.IsString ? entry.AsString : entry.ToString()) + " is not usable as " + storageType);
                    }
                }

                if (objectType == typeof(object) && (dict == null || !dict.ContainsKey(Key_InstanceType)))
                {
                    objectType = NaturalType(data);
                }

                var converter = GetConverter(objectType, overrideConverterType);
                var content = data;
                if (dict != null && dict.TryGetValue(Key_Content, out entry))
                {
                    content = entry;
                }

                if (ReferenceEquals(result, null) || result.GetType() != objectType)
                {
                    if (objectType.IsAbstract || objectType.IsInterface)
                    {
                        if (!(converter is fsDirectConverter) && !(converter is fsUnityObjectConverter) && !(converter is fsListConverter) && !(converter is fsDictionaryConverter))
                        {
                            return outcome + fsResult.Fail("Cannot create an instance of " + objectType + " without $type in " + data);
                        }
                    }
                    result = converter.CreateInstance(content, objectType);
                }

                if (dict != null && dict.TryGetValue(Key_ObjectDefinition, out entry) && entry.IsString)
                {
                    m_readObjects[int.Parse(entry.AsString)] = result;
                }

                for (int i = 0; i < processors.Count; i++) { processors[i].OnBeforeDeserializeAfterInstanceCreation(storageType, result, ref content); }

                outcome += converter.TryDeserialize(content, ref result, objectType);

                foreach (var processor in processors) { processor.OnAfterDeserialize(storageType, result); }
                return outcome;
            }
            finally
            {
                m_depth--;
            }
        }

        /// <summary>
        /// The type JSON data stands for when nothing more specific is known (storage type object, no "$type").
        /// </summary>
        private static Type NaturalType(fsData a_data)
        {
            switch (a_data.Type)
            {
                case fsDataType.Boolean: return typeof(bool);
                case fsDataType.Int64: return typeof(long);
                case fsDataType.Double: return typeof(double);
                case fsDataType.String: return typeof(string);
                case fsDataType.Array: return typeof(List<object>);
                case fsDataType.Object: return typeof(Dictionary<string, object>);
                default: return typeof(object);
            }
        }

        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            bool IEqualityComparer<object>.Equals(object a_x, object a_y)
            {
                return ReferenceEquals(a_x, a_y);
            }

            int IEqualityComparer<object>.GetHashCode(object a_obj)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(a_obj);
            }
        }
    }
}
