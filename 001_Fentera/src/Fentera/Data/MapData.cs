using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    /// <summary>
    /// The player's place on the current map. Slot indices are MapLayoutData indices; -1 means no
    /// slot.
    /// </summary>
    [Serializable]
    public class MapData
    {
        public int LevelMoveCounter;

        public int DungeonMoveCounter;

        public int CurrentSlotIndex = -1;

        public int PreviousSlotIndex = -1;

        public int ExitSlotIndex = -1;

        public bool AnecdotePlayed;
    }
}
