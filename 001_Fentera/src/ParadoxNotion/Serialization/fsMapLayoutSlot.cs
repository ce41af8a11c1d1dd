using ParadoxNotion.Serialization.FullSerializer;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace ParadoxNotion.Serialization
{
    // MapLayoutSlot is a ScriptableObject. While a map is present, a slot is serialized as its index
    // in the map layout's slot list instead of as an object reference, and an index is resolved back
    // to the slot of the current map layout on deserialization.

    // Otherwise the default Unity object behavior is used.
    public class fsMapLayoutSlot : fsUnityObjectConverter
    {
        public override bool CanProcess(Type type)
        {
            return ReflectionTools.RTIsAssignableFrom(typeof(MapLayoutSlot), type);
        }

        public override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
        {
            if (Map.Instance)
            {
                MapLayoutSlot castInstance = (MapLayoutSlot)instance;
                // IndexOf gives -1 for a slot not in the current layout; -1 is written and then
                // skipped on read by the range check.
                int index = Map.Instance.MapLayout.Slots.IndexOf(castInstance);
                serialized = new fsData(index);
                return fsResult.Success;
            }
            else
            {
                return base.TrySerialize(instance, out serialized, storageType);
            }
        }

        public override fsResult TryDeserialize(fsData storage, ref object instance, Type storageType)
        {
            // Only an integer payload is taken as a slot index; anything else goes to the default
            // Unity object handling.
            if (storage.IsInt64)
            {
                Map map = Map.Instance;
                if (!ReferenceEquals(map, null) &&
                    !ReferenceEquals(map.MapLayout, null))
                {
                    List<MapLayoutSlot> slots = map.MapLayout.Slots;
                    int asserString = (int)storage.AsInt64;
                    // A missing map or layout, or an out-of-range index, still returns Success and
                    // leaves instance as passed in.
                    if (asserString >= 0 && asserString < slots.Count)
                    {
                        instance = slots[asserString];
                    }
                }
                return fsResult.Success;
            }
            else
            {
                return base.TryDeserialize(storage, ref instance, storageType);
            }
        }
    }
}
