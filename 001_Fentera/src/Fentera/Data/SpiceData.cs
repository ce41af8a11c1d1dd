using System;

namespace Fentera.Data
{
    /// <summary>
    /// A spice token lying on a map slot.
    /// </summary>
    [Serializable]
    public class SpiceData
    {
        public string Id;
        public string InstanceId;
        public float LocalRotX;
        public float LocalRotY;
        public float LocalRotZ;
        public float LocalRotW;
        /// <summary>
        /// The token's rarity when it differs from its default, else 0.
        /// </summary>
        public int OverrideRarity;

        public SpiceData()
        {
        }

        public SpiceData(SpiceData a_source)
        {
            if (a_source == null)
            {
                return;
            }

            Id = a_source.Id;
            InstanceId = a_source.InstanceId;
            LocalRotX = a_source.LocalRotX;
            LocalRotY = a_source.LocalRotY;
            LocalRotZ = a_source.LocalRotZ;
            LocalRotW = a_source.LocalRotW;
            OverrideRarity = a_source.OverrideRarity;
        }
    }
}
