using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    /// <summary>
    /// A challenge's record in the profile, and the data a challenge prefab starts from.
    /// </summary>
    [Serializable]
    public class ChallengeData
    {
        public string Id;
        /// <summary>
        /// True for challenges of the story campaign.
        /// </summary>
        public bool Story;
        public int TimesAttempted;
        public int TimesCompleted;
        /// <summary>
        /// The decks the player last built for this challenge.
        /// </summary>
        public PlayerDeckData PlayerDeckData = new PlayerDeckData();

        public ChallengeData()
        {
        }

        /// <summary>
        /// Copies a_source, with deck lists of its own, so adding or removing cards in one does not
        /// change the other.
        /// </summary>
        public ChallengeData(ChallengeData a_source)
        {
            if (a_source == null)
            {
                return;
            }

            Id = a_source.Id;
            Story = a_source.Story;
            TimesAttempted = a_source.TimesAttempted;
            TimesCompleted = a_source.TimesCompleted;

            PlayerDeckData source = a_source.PlayerDeckData;
            if (source != null)
            {
                PlayerDeckData.EncounterCardData = new List<CardData>(source.EncounterCardData);
                PlayerDeckData.EquipmentCardData = new List<CardData>(source.EquipmentCardData);
                PlayerDeckData.CompanionCardData = new List<CardData>(source.CompanionCardData);
                PlayerDeckData.LoadoutCardData = new List<CardData>(source.LoadoutCardData);
                PlayerDeckData.AutoEncounter = source.AutoEncounter;
                PlayerDeckData.AutoEquipment = source.AutoEquipment;
                PlayerDeckData.AutoCompanion = source.AutoCompanion;
                PlayerDeckData.AutoLoadout = source.AutoLoadout;
            }
        }
    }
}
