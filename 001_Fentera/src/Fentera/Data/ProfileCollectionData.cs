using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    /// <summary>
    /// Everything stored in the player profile file: the save slots, each holding one serialized
    /// ProfileData, and the data shared by every slot.
    /// </summary>
    [Serializable]
    public class ProfileCollectionData
    {
        public List<SlotData> Slots = new List<SlotData>();
        /// <summary>
        /// Keys shared by all slots, such as hero statistics and seen addons.
        /// </summary>
        public KeyData GlobalKeyData = new KeyData();
        /// <summary>
        /// Ids of the free addons the player has switched on.
        /// </summary>
        public List<string> ActivatedFreeAddons = new List<string>();
    }
}
