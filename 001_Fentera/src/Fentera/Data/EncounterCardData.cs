using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    [Serializable]
    public class EncounterCardData : CardData
    {
        public int ActivationCount;

        public bool Revealed;

        /// <summary>
        /// The card's RepeatableStateType as its integer value.
        /// </summary>
        public int Repeatable;

        public bool HideToken;

        /// <summary>
        /// Set on the exit card of a map level.
        /// </summary>
        public bool IsAdvancementCard;

        public EncounterCardData()
        {
        }

        /// <summary>
        /// Copies the base card fields, and the encounter state too when a_data is encounter card
        /// data.
        /// </summary>
        public EncounterCardData(CardData a_data) : base(a_data)
        {
            EncounterCardData encounterCardData = a_data as EncounterCardData;
            if (encounterCardData != null)
            {
                ActivationCount = encounterCardData.ActivationCount;
                Revealed = encounterCardData.Revealed;
                Repeatable = encounterCardData.Repeatable;
                HideToken = encounterCardData.HideToken;
                IsAdvancementCard = encounterCardData.IsAdvancementCard;
            }
        }
    }
}
