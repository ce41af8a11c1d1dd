using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    /// <summary>
    /// One save slot of the profile collection. The profile itself is kept serialized, so a slot
    /// that fails to read does not stop the others from loading.
    /// </summary>
    [Serializable]
    public class SlotData
    {
        public int SlotIndex;
        public string SlotName = string.Empty;
        public DateTime LastSavedTime;
        /// <summary>
        /// The serialized ProfileData, or null when the slot is empty.
        /// </summary>
        public byte[] ProfileData;
        public string CurrentChallengeId = string.Empty;
        /// <summary>
        /// Active mods in load order.
        /// </summary>
        public List<ModData> Mods = new List<ModData>();
        public bool UsesMods;
    }
}
