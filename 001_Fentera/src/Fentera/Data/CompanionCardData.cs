using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    [Serializable]
    public class CompanionCardData : CardData
    {
        /// <summary>
        /// Null when the companion has no stats component.
        /// </summary>
        public CompanionStatsData StatsData;

        public int DisabledSteps;

        public int DisabledCounter;

        public CompanionCardData()
        {
        }

        /// <summary>
        /// Copies the base card fields, and the companion state too when a_data is companion card
        /// data.
        /// </summary>
        public CompanionCardData(CardData a_data) : base(a_data)
        {
            CompanionCardData companionCardData = a_data as CompanionCardData;
            if (companionCardData != null)
            {
                StatsData = companionCardData.StatsData;
                DisabledSteps = companionCardData.DisabledSteps;
                DisabledCounter = companionCardData.DisabledCounter;
            }
        }
    }
}
