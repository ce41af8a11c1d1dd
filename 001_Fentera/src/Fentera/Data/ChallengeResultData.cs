using System;

namespace Fentera.Data
{
    /// <summary>
    /// What the last finished challenge won, for the challenge map to show on return.
    /// </summary>
    [Serializable]
    public class ChallengeResultData
    {
        public string ChallengeId;
        /// <summary>
        /// Id of the gold token won, or empty when none was.
        /// </summary>
        public string GoldTokenId = string.Empty;
        public bool SilverToken;

        public ChallengeResultData()
        {
        }

        public ChallengeResultData(string a_challengeId)
        {
            ChallengeId = a_challengeId;
        }
    }
}
