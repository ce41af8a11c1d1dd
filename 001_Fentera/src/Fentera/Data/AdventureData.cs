using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    [Serializable]
    public class AdventureData
    {
        public int LevelIndex;

        /// <summary>
        /// The ids of the adventure's map layout sets, in level order.
        /// </summary>
        public List<string> MapLayoutSets = new List<string>();

        /// <summary>
        /// Instance ids of live cards.
        /// </summary>
        public List<string> LastChosenCards = new List<string>();

        /// <summary>
        /// Instance ids of live cards.
        /// </summary>
        public List<string> CardsToRecirculate = new List<string>();
    }
}
