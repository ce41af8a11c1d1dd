/*
 * Extends DungeonSizeData with combo and size indices and a list of used MapLayoutData.
 */
using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    [Serializable]
    public class DungeonSizeFitData : DungeonSizeData
    {
        public int ComboIndex;

        public int SizeIndex;

        public List<MapLayoutData> UsedMapLayoutData = new List<MapLayoutData>();
    }
}
