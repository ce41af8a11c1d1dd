// Stand-in for ParadoxNotion's fsUnityObjectConverter: an engine object is written as its index in
// the context's List<UnityEngine.Object> (the object references that travel beside the JSON).
using System;
using System.Collections.Generic;
using ParadoxNotion.Serialization.FullSerializer;

namespace ParadoxNotion.Serialization
{
    public class fsUnityObjectConverter : fsConverter
    {
        public override bool CanProcess(Type type)
        {
            return typeof(UnityEngine.Object).IsAssignableFrom(type);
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
            var obj = instance as UnityEngine.Object;
            if (obj == null)
            {
                serialized = new fsData();
                return fsResult.Success;
            }

            var references = Serializer.Context.Get<List<UnityEngine.Object>>();
            if (references == null)
            {
                serialized = new fsData();
                return fsResult.Warn("No object reference list to store " + obj.name + " in");
            }

            int index = references.IndexOf(obj);
            if (index < 0)
            {
                index = references.Count;
                references.Add(obj);
            }
            serialized = new fsData(index);
            return fsResult.Success;
        }

        public override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
        {
            var references = Serializer.Context.Get<List<UnityEngine.Object>>();
            if (data.IsInt64 && references != null)
            {
                int index = (int)data.AsInt64;
                var obj = index >= 0 && index < references.Count ? references[index] : null;
                instance = obj != null && storageType.IsInstanceOfType(obj) ? obj : null;
                return fsResult.Success;
            }

            instance = null;
            return data.IsNull || data.IsInt64 ? fsResult.Success : FailExpectedType(data, fsDataType.Int64, fsDataType.Null);
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return null;
        }
    }
}
