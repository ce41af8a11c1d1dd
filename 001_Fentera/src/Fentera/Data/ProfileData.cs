using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    /// <summary>
    /// The player's progress in one save slot: challenges, tokens, card sets, customisation, scores
    /// and the run in progress, if any.
    /// </summary>
    [Serializable]
    public class ProfileData
    {
        public int CreationDataVersion;
        public DateTime CreationDateUTC;
        public int CreationSVNBuild;
        public int LastSaveDataVersion;
        public DateTime LastSaveDateUTC;
        public int LastSaveSVNBuild;

        /// <summary>
        /// The run in progress, or null when there is none to continue.
        /// </summary>
        public SaveData SaveData;
        public List<ChallengeData> ChallengeData = new List<ChallengeData>();
        /// <summary>
        /// The result of the last finished challenge, kept until the challenge map has shown it.
        /// </summary>
        public ChallengeResultData LastChallengeResult;

        /// <summary>
        /// Ids of every token owner the player has won.
        /// </summary>
        public List<string> TokenOwners = new List<string>();
        /// <summary>
        /// The subset of TokenOwners that came with addons.
        /// </summary>
        public List<string> AddonTokenOwners = new List<string>();
        public List<string> SeenCards = new List<string>();
        /// <summary>
        /// Card ids whose shard has been collected, by shard type id.
        /// </summary>
        public Dictionary<string, List<string>> ShardTypeData = new Dictionary<string, List<string>>();
        /// <summary>
        /// How many times each encounter has been played, by encounter id.
        /// </summary>
        public Dictionary<string, int> EncounterHistory = new Dictionary<string, int>();
        public List<ScoreData> TopScores = new List<ScoreData>();
        /// <summary>
        /// Equipment stats kept across every run.
        /// </summary>
        public List<EquipmentData> EquipmentData = new List<EquipmentData>();

        public CardSetData DeckCardSetData;
        public CardSetData LoadoutCardSetData;
        public CardSetData CustomisationCardSetData;
        public CustomisationData CustomisationData = new CustomisationData();
        public KeyData KeyData = new KeyData();

        public int CaravanEnvironmentIndex;
        public int CaravanEnvironmentState;
    }
}
