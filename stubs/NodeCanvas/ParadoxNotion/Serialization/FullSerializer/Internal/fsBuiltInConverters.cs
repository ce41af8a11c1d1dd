// Stand-in for FullSerializer's built-in converters: primitives, enums, System.Type, lists/arrays,
// dictionaries, and the reflected converter for everything else.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace ParadoxNotion.Serialization.FullSerializer.Internal
{
    public class fsPrimitiveConverter : fsConverter
    {
        public override bool CanProcess(Type type)
        {
            return type.IsPrimitive || type == typeof(string) || type == typeof(decimal);
        }

        public override bool RequestCycleSupport(Type storageType)
        {
            return false;
        }

        public override bool RequestInheritanceSupport(Type storageType)
        {
            return false;
        }

        public override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
        {
            var type = instance.GetType();
            if (instance is bool) { serialized = new fsData((bool)instance); }
            else if (instance is string) { serialized = new fsData((string)instance); }
            else if (instance is char) { serialized = new fsData(instance.ToString()); }
            else if (instance is float) { serialized = new fsData(double.Parse(((float)instance).ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)); }
            else if (instance is double || instance is decimal) { serialized = new fsData(Convert.ToDouble(instance, CultureInfo.InvariantCulture)); }
            else if (type == typeof(ulong)) { serialized = new fsData(unchecked((long)(ulong)instance)); }
            else { serialized = new fsData(Convert.ToInt64(instance, CultureInfo.InvariantCulture)); }
            return fsResult.Success;
        }

        public override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
        {
            if (storageType == typeof(string))
            {
                if (data.IsString) { instance = data.AsString; return fsResult.Success; }
                return FailExpectedType(data, fsDataType.String);
            }

            if (storageType == typeof(bool))
            {
                if (data.IsBool) { instance = data.AsBool; return fsResult.Success; }
                return FailExpectedType(data, fsDataType.Boolean);
            }

            if (storageType == typeof(char))
            {
                if (data.IsString && data.AsString.Length > 0) { instance = data.AsString[0]; return fsResult.Success; }
                return FailExpectedType(data, fsDataType.String);
            }

            if (storageType == typeof(ulong) && data.IsInt64) { instance = unchecked((ulong)data.AsInt64); return fsResult.Success; }

            object number;
            if (data.IsInt64) { number = data.AsInt64; }
            else if (data.IsDouble) { number = data.AsDouble; }
            else if (data.IsString) { number = double.Parse(data.AsString, CultureInfo.InvariantCulture); }
            else { return FailExpectedType(data, fsDataType.Int64, fsDataType.Double); }

            instance = Convert.ChangeType(number, storageType, CultureInfo.InvariantCulture);
            return fsResult.Success;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return storageType.IsValueType ? Activator.CreateInstance(storageType) : null;
        }
    }

    public class fsEnumConverter : fsConverter
    {
        public override bool CanProcess(Type type)
        {
            return type.IsEnum;
        }

        public override bool RequestCycleSupport(Type storageType)
        {
            return false;
        }

        public override bool RequestInheritanceSupport(Type storageType)
        {
            return false;
        }

        public override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
        {
            serialized = new fsData(instance.ToString());
            return fsResult.Success;
        }

        public override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
        {
            if (data.IsInt64)
            {
                instance = Enum.ToObject(storageType, data.AsInt64);
                return fsResult.Success;
            }

            if (!data.IsString) { return FailExpectedType(data, fsDataType.String, fsDataType.Int64); }

            object value;
            if (!Enum.TryParse(storageType, data.AsString, false, out value))
            {
                return fsResult.Fail("Cannot find enum name " + data.AsString + " on type " + storageType);
            }
            instance = value;
            return fsResult.Success;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return Enum.ToObject(storageType, 0);
        }
    }

    public class fsTypeConverter : fsConverter
    {
        public override bool CanProcess(Type type)
        {
            return typeof(Type).IsAssignableFrom(type);
        }

        public override bool RequestCycleSupport(Type storageType)
        {
            return false;
        }

        public override bool RequestInheritanceSupport(Type storageType)
        {
            return false;
        }

        public override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
        {
            serialized = new fsData(((Type)instance).FullName);
            return fsResult.Success;
        }

        public override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
        {
            if (!data.IsString) { return FailExpectedType(data, fsDataType.String); }

            var type = ReflectionTools.GetType(data.AsString);
            if (type == null) { return fsResult.Fail("Unable to find type " + data.AsString); }
            instance = type;
            return fsResult.Success;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return null;
        }
    }

    public class fsListConverter : fsConverter
    {
        public override bool CanProcess(Type type)
        {
            return type.IsArray || typeof(IList).IsAssignableFrom(type);
        }

        private static Type ElementType(Type a_type)
        {
            if (a_type.IsArray) { return a_type.GetElementType(); }
            foreach (var face in a_type.GetInterfaces())
            {
                if (face.IsGenericType && face.GetGenericTypeDefinition() == typeof(IList<>)) { return face.GetGenericArguments()[0]; }
            }
            return typeof(object);
        }

        public override bool RequestCycleSupport(Type storageType)
        {
            return false;
        }

        public override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
        {
            var elementType = ElementType(instance.GetType());
            var result = fsResult.Success;
            serialized = fsData.CreateList();
            foreach (var item in (IList)instance)
            {
                fsData itemData;
                result += Serializer.TrySerialize(elementType, item, out itemData);
                serialized.AsList.Add(itemData ?? fsData.Null);
            }
            return result;
        }

        public override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
        {
            var result = CheckType(data, fsDataType.Array);
            if (result.Failed) { return result; }

            var elementType = ElementType(storageType);
            var items = new List<object>();
            foreach (var itemData in data.AsList)
            {
                object item = null;
                result += Serializer.TryDeserialize(itemData, elementType, ref item);
                items.Add(item);
            }

            if (storageType.IsArray)
            {
                var array = Array.CreateInstance(elementType, items.Count);
                for (int i = 0; i < items.Count; i++) { array.SetValue(items[i], i); }
                instance = array;
                return result;
            }

            var list = (IList)instance;
            list.Clear();
            foreach (var item in items) { list.Add(item); }
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            if (storageType.IsArray) { return Array.CreateInstance(storageType.GetElementType(), 0); }
            if (storageType.IsInterface || storageType.IsAbstract) { storageType = typeof(List<>).MakeGenericType(ElementType(storageType)); }
            return Activator.CreateInstance(storageType, true);
        }
    }

    public class fsDictionaryConverter : fsConverter
    {
        public override bool CanProcess(Type type)
        {
            return typeof(IDictionary).IsAssignableFrom(type);
        }

        private static void KeyValueTypes(Type a_type, out Type a_key, out Type a_value)
        {
            a_key = typeof(object);
            a_value = typeof(object);
            foreach (var face in a_type.GetInterfaces())
            {
                if (face.IsGenericType && face.GetGenericTypeDefinition() == typeof(IDictionary<,>))
                {
                    a_key = face.GetGenericArguments()[0];
                    a_value = face.GetGenericArguments()[1];
                }
            }
        }

        public override bool RequestCycleSupport(Type storageType)
        {
            return false;
        }

        public override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
        {
            Type keyType, valueType;
            KeyValueTypes(instance.GetType(), out keyType, out valueType);
            bool asObject = keyType == typeof(string) || keyType.IsEnum;
            var result = fsResult.Success;
            serialized = asObject ? fsData.CreateDictionary() : fsData.CreateList();

            foreach (DictionaryEntry entry in (IDictionary)instance)
            {
                fsData valueData;
                result += Serializer.TrySerialize(valueType, entry.Value, out valueData);
                if (asObject)
                {
                    serialized.AsDictionary[entry.Key.ToString()] = valueData;
                    continue;
                }

                fsData keyData;
                result += Serializer.TrySerialize(keyType, entry.Key, out keyData);
                var pair = fsData.CreateDictionary();
                pair.AsDictionary["Key"] = keyData;
                pair.AsDictionary["Value"] = valueData;
                serialized.AsList.Add(pair);
            }
            return result;
        }

        public override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
        {
            Type keyType, valueType;
            KeyValueTypes(storageType, out keyType, out valueType);
            var dictionary = (IDictionary)instance;
            var result = fsResult.Success;

            if (data.IsDictionary)
            {
                foreach (var pair in data.AsDictionary)
                {
                    if (pair.Key.StartsWith("$")) { continue; }
                    object value = null;
                    result += Serializer.TryDeserialize(pair.Value, valueType, ref value);
                    object key = keyType.IsEnum ? Enum.Parse(keyType, pair.Key) : (object)pair.Key;
                    dictionary[key] = value;
                }
                return result;
            }

            if (!data.IsList) { return FailExpectedType(data, fsDataType.Object, fsDataType.Array); }

            foreach (var item in data.AsList)
            {
                fsData keyData, valueData;
                if (!item.IsDictionary || !item.AsDictionary.TryGetValue("Key", out keyData) || !item.AsDictionary.TryGetValue("Value", out valueData))
                {
                    result += fsResult.Fail("Dictionary entry without Key/Value: " + item);
                    continue;
                }
                object key = null, value = null;
                result += Serializer.TryDeserialize(keyData, keyType, ref key);
                result += Serializer.TryDeserialize(valueData, valueType, ref value);
                dictionary[key] = value;
            }
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            if (storageType.IsInterface || storageType.IsAbstract)
            {
                Type keyType, valueType;
                KeyValueTypes(storageType, out keyType, out valueType);
                storageType = typeof(Dictionary<,>).MakeGenericType(keyType, valueType);
            }
            return Activator.CreateInstance(storageType, true);
        }
    }

    public class fsReflectedConverter : fsConverter
    {
        public override bool CanProcess(Type type)
        {
            return !type.IsArray && !typeof(ICollection).IsAssignableFrom(type);
        }

        public override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
        {
            serialized = fsData.CreateDictionary();
            var result = fsResult.Success;

            // Unlike FullSerializer's reflected converter, this stub skips no property that cannot
            // be read and ignores each property's override converter.
            foreach (var property in fsMetaType.Get(Serializer.Config, instance.GetType()).Properties)
            {
                fsData propertyData;
                var itemResult = Serializer.TrySerialize(property.StorageType, property.Read(instance), out propertyData);
                result.Merge(itemResult);
                if (itemResult.Succeeded)
                {
                    serialized.AsDictionary[property.JsonName] = propertyData;
                }
            }
            return result;
        }

        public override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
        {
            var result = CheckType(data, fsDataType.Object);
            if (result.Failed) { return result; }

            foreach (var property in fsMetaType.Get(Serializer.Config, storageType).Properties)
            {
                fsData propertyData;
                if (!data.AsDictionary.TryGetValue(property.JsonName, out propertyData)) { continue; }

                object deserializedValue = property.Read(instance);
                var itemResult = Serializer.TryDeserialize(propertyData, property.StorageType, ref deserializedValue);
                result.Merge(itemResult);
                // FullSerializer skips write-protected properties and writes nothing back when an
                // item fails. This stub writes a non-null value even after a failure.
                if (itemResult.Succeeded || deserializedValue != null)
                {
                    property.Write(instance, deserializedValue);
                }
            }
            return result;
        }
    }
}
