/*
 * Ring equipment whose Ref is the base reference cast to RingRef, which is null for other types,
 * plus the per-ring record stored in Inventory.Data.Rings.
 */
using UnityEngine;

public class Ring : DefenceEquipment
{
    ////////////////////////////////////////////////////////////////////////////////
    //  PROPERTIES
    public new RingRef Ref => base.Ref as RingRef;

    ////////////////////////////////////////////////////////////////////////////////
    //  INNER CLASSES
    [System.Serializable]
    public class Data
    {
        public EquipmentCard Card = null;
        public RingRef Prefab = null;
        
        public Data() { }

        public Ring Load()
        {
            return Prefab.ResolveEquipmentPrefab() as Ring;
        }
    }
}
