using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    /// <summary>
    /// An adventure card is a trial card, so its data keeps the trial state beside the adventure's
    /// progress.
    /// </summary>
    [Serializable]
    public class AdventureCardData : TrialCardData
    {
        public AdventureData AdventureData;

        public AdventureCardData()
        {
        }

        public AdventureCardData(CardData a_data) : base(a_data)
        {
            AdventureCardData adventureCardData = a_data as AdventureCardData;
            if (adventureCardData != null)
            {
                AdventureData = adventureCardData.AdventureData;
            }
        }
    }
}
