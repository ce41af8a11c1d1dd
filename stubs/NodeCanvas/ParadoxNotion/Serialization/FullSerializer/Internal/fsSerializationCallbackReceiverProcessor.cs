// Stand-in for FullSerializer's Unity callback processor: ISerializationCallbackReceiver hooks run around (de)serialization.
using System;
using UnityEngine;

namespace ParadoxNotion.Serialization.FullSerializer.Internal
{
    public class fsSerializationCallbackReceiverProcessor : fsObjectProcessor
    {
        public override bool CanProcess(Type type)
        {
            return typeof(ISerializationCallbackReceiver).IsAssignableFrom(type);
        }

        public override void OnBeforeSerialize(Type storageType, object instance)
        {
            var receiver = instance as ISerializationCallbackReceiver;
            if (receiver != null)
            {
                receiver.OnBeforeSerialize();
            }
        }

        public override void OnAfterDeserialize(Type storageType, object instance)
        {
            var receiver = instance as ISerializationCallbackReceiver;
            if (receiver != null)
            {
                receiver.OnAfterDeserialize();
            }
        }
    }
}
