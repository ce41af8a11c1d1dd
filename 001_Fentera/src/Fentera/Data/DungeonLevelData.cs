using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    /// <summary>
    /// One level of a dungeon run: its map layout and the exit card that leads on from it.
    /// </summary>
    [Serializable]
    public class DungeonLevelData
    {
        public MapLayoutData MapLayoutData;

        /// <summary>
        /// The asset id of the exit card prefab; null when the level has no exit card.
        /// </summary>
        public string ExitCardId;
    }
}
