using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    /// <summary>
    /// Base of the saved dungeon sizes; a size with no state of its own saves this type.
    /// </summary>
    [Serializable]
    public class DungeonSizeData
    {
    }
}
