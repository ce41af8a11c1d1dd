using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    [Serializable]
    public class DungeonSizeEndlessData : DungeonSizeData
    {
        /// <summary>
        /// The queued layouts, first to be used first.
        /// </summary>
        public List<MapLayoutData> MapLayoutDataQueue = new List<MapLayoutData>();
    }
}
