// Stand-in for FullSerializer's fsBaseConverter: what every converter shares (serializer link, member helpers).
using System;
using System.Collections.Generic;

namespace ParadoxNotion.Serialization.FullSerializer
{
    public abstract class fsBaseConverter
    {
        public fsSerializer Serializer;

        public virtual object CreateInstance(fsData data, Type storageType)
        {
            // This stub builds the instance through fsMetaType. FullSerializer's
            // fsBaseConverter.CreateInstance does not: it throws InvalidOperationException when
            // RequestCycleSupport is true for the type, and otherwise returns the storage type
            // itself, so converters there must override it.
            return fsMetaType.Get(Serializer != null ? Serializer.Config : null, storageType).CreateInstance();
        }

        public virtual bool RequestCycleSupport(Type storageType)
        {
            if (storageType == typeof(string)) { return false; }
            return storageType.IsClass || storageType.IsInterface;
        }

        public virtual bool RequestInheritanceSupport(Type storageType)
        {
            return !storageType.IsSealed;
        }

        public abstract fsResult TrySerialize(object instance, out fsData serialized, Type storageType);

        public abstract fsResult TryDeserialize(fsData data, ref object instance, Type storageType);

        protected fsResult FailExpectedType(fsData data, params fsDataType[] types)
        {
            return fsResult.Fail(GetType().Name + " expected one of " + string.Join(", ", types) + " but got " + data.Type + " in " + data);
        }

        protected fsResult CheckType(fsData data, fsDataType type)
        {
            if (data.Type != type)
            {
                return fsResult.Fail(GetType().Name + " expected " + type + " but got " + data.Type + " in " + data);
            }
            return fsResult.Success;
        }

        protected fsResult CheckKey(Dictionary<string, fsData> data, string key, out fsData subitem)
        {
            if (!data.TryGetValue(key, out subitem))
            {
                return fsResult.Fail(GetType().Name + " requires a <" + key + "> key in the data");
            }
            return fsResult.Success;
        }

        protected fsResult SerializeMember<T>(Dictionary<string, fsData> data, Type overrideConverterType, string name, T value)
        {
            fsData memberData;
            var result = Serializer.TrySerialize(typeof(T), overrideConverterType, value, out memberData);
            if (result.Succeeded)
            {
                data[name] = memberData;
            }
            return result;
        }

        /// <summary>
        /// a_omitDefault leaves out a value equal to a_defaultValue; a missing member reads back as default(T).
        /// </summary>
        protected fsResult SerializeMember<T>(Dictionary<string, fsData> data, Type overrideConverterType, string name, T value, T a_defaultValue, bool a_omitDefault = false)
        {
            if (a_omitDefault && fsEquatable.fsEquals(value, a_defaultValue))
            {
                return fsResult.Success;
            }
            return SerializeMember(data, overrideConverterType, name, value);
        }

        protected fsResult DeserializeMember<T>(Dictionary<string, fsData> data, Type overrideConverterType, string name, out T value)
        {
            fsData memberData;
            // A missing member gives Success and default(T) in this stub, while FullSerializer's
            // DeserializeMember returns a failed result saying the member could not be found.
            if (!data.TryGetValue(name, out memberData))
            {
                value = default(T);
                return fsResult.Success;
            }

            object storage = null;
            var result = Serializer.TryDeserialize(memberData, typeof(T), overrideConverterType, ref storage);
            value = storage is T ? (T)storage : default(T);
            return result;
        }
    }

    public abstract class fsConverter : fsBaseConverter
    {
        public abstract bool CanProcess(Type type);
    }

    public abstract class fsDirectConverter : fsBaseConverter
    {
        public abstract Type ModelType { get; }
    }

    public abstract class fsDirectConverter<TModel> : fsDirectConverter
    {
        public override Type ModelType { get { return typeof(TModel); } }

        public sealed override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
        {
            var serializedDictionary = new Dictionary<string, fsData>();
            var result = DoSerialize((TModel)instance, serializedDictionary);
            serialized = new fsData(serializedDictionary);
            return result;
        }

        public sealed override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
        {
            var result = CheckType(data, fsDataType.Object);
            if (result.Failed) { return result; }

            var model = (TModel)instance;
            result += DoDeserialize(data.AsDictionary, ref model);
            instance = model;
            return result;
        }

        protected abstract fsResult DoSerialize(TModel model, Dictionary<string, fsData> serialized);

        protected abstract fsResult DoDeserialize(Dictionary<string, fsData> data, ref TModel model);
    }
}
