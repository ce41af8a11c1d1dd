using System;

namespace Fentera.Data
{
    /// <summary>
    /// An equipment card's stat counter, by card id.
    /// </summary>
    [Serializable]
    public class EquipmentData
    {
        public string Id;
        public int Count;
    }
}
