// Stand-in for FullSerializer's fsObjectProcessor: hooks around (de)serialization of the types it accepts.
using System;

namespace ParadoxNotion.Serialization.FullSerializer
{
    public abstract class fsObjectProcessor
    {
        public virtual bool CanProcess(Type type)
        {
            throw new NotImplementedException();
        }

        public virtual void OnBeforeSerialize(Type storageType, object instance)
        {
        }

        public virtual void OnAfterSerialize(Type storageType, object instance, ref fsData data)
        {
        }

        public virtual void OnBeforeDeserialize(Type storageType, ref fsData data)
        {
        }

        public virtual void OnBeforeDeserializeAfterInstanceCreation(Type storageType, object instance, ref fsData data)
        {
        }

        public virtual void OnAfterDeserialize(Type storageType, object instance)
        {
        }
    }
}
