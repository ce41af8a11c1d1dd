using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    /// <summary>
    /// A run in progress, saved so it can be continued: the challenge, the player, the cards they
    /// hold, the decks, the map, the global blackboards and the run's statistics.
    /// </summary>
    [Serializable]
    public class SaveData
    {
        public CardData ChallengeCardData;
        public ChallengeSaveData ChallengeSaveData;
        public PlayerData PlayerData;
        public CompanionCardData CompanionCardData;

        public List<CardData> InventoryCardData = new List<CardData>();
        public List<CardData> ReserveCardData = new List<CardData>();
        public List<CardData> ModifierCardData = new List<CardData>();
        public List<CardData> UtilityCardData = new List<CardData>();
        public List<CardData> TrialsCardData = new List<CardData>();

        public DeckData DeckData = new DeckData();
        public MapData MapData = new MapData();

        /// <summary>
        /// Challenge blackboards by name.
        /// </summary>
        public Dictionary<string, BlackboardData> ChallengeBlackboardData = new Dictionary<string, BlackboardData>();
        /// <summary>
        /// Encounter blackboards by name.
        /// </summary>
        public Dictionary<string, BlackboardData> EncounterBlackboardData = new Dictionary<string, BlackboardData>();

        public ChallengeStatsData ChallengeStatsData;
        public CombatStatsData LastCombatStatsData;
        public AnalyticsData AnalyticsData = new AnalyticsData();
        /// <summary>
        /// Equipment stats of this run only.
        /// </summary>
        public List<EquipmentData> ChallengeEquipmentData = new List<EquipmentData>();
    }
}
