using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    /// <summary>
    /// The score of a run, for one challenge and companion.
    /// </summary>
    [Serializable]
    public class ScoreData
    {
        /// <summary>
        /// Id of the challenge card.
        /// </summary>
        public string ChallengeCard;
        /// <summary>
        /// Id of the companion card, or empty when the run had none.
        /// </summary>
        public string CompanionCard;
        /// <summary>
        /// Score entries by score category (ScoreCategoryEnum as int).
        /// </summary>
        public Dictionary<int, List<ScoreItemData>> Scores = new Dictionary<int, List<ScoreItemData>>();
    }
}
