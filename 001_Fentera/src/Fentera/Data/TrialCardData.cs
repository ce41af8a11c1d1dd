using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    [Serializable]
    public class TrialCardData : CardData
    {
        public TrialData TrialData;

        public TrialCardData()
        {
        }

        /// <summary>
        /// Copies the base card fields, and the trial state too when a_data is trial card data.
        /// </summary>
        public TrialCardData(CardData a_data) : base(a_data)
        {
            TrialCardData trialCardData = a_data as TrialCardData;
            if (trialCardData != null)
            {
                TrialData = trialCardData.TrialData;
            }
        }
    }
}
