using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    /// <summary>
    /// The dungeon of a run in progress: how far it has gone, its levels, its size state and the
    /// minigame offsets the run has gathered.
    /// </summary>
    [Serializable]
    public class DungeonData
    {
        public int LevelIndex;

        /// <summary>
        /// The unreserved slots of every map dealt so far.
        /// </summary>
        public int MapSlotRunningTotal;

        /// <summary>
        /// Every level dealt so far, the last being the level being played.
        /// </summary>
        public List<DungeonLevelData> Levels = new List<DungeonLevelData>();

        /// <summary>
        /// Null when the dungeon has no size component.
        /// </summary>
        public DungeonSizeData SizeData;

        public int PendulumDifficultyOffset;

        public float PendulumTimeOffset;

        public int ChanceDifficultyOffset;

        public int ChanceShuffleCountOffset;

        public float ChanceShuffleSpeedOffset;
    }
}
