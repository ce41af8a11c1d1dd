using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    /// <summary>
    /// The decks the player builds for a challenge. Each Auto flag is true while that deck is
    /// still the recommended one, and is cleared when the player changes it by hand.
    /// </summary>
    [Serializable]
    public class PlayerDeckData
    {
        public List<CardData> EncounterCardData = new List<CardData>();
        public List<CardData> EquipmentCardData = new List<CardData>();
        public List<CardData> CompanionCardData = new List<CardData>();
        public List<CardData> LoadoutCardData = new List<CardData>();
        public bool AutoEncounter;
        public bool AutoEquipment;
        public bool AutoCompanion;
        public bool AutoLoadout;
    }
}
