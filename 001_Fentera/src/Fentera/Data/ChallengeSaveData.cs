using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    /// <summary>
    /// The state of a challenge in progress: objectives, dungeon, timer and campfire.
    /// </summary>
    [Serializable]
    public class ChallengeSaveData
    {
        /// <summary>
        /// The challenge's version when it was saved.
        /// </summary>
        public int Version;
        /// <summary>
        /// One entry per objective channel, in the challenge's order.
        /// </summary>
        public List<ObjectiveChannelData> ObjectiveChannelData = new List<ObjectiveChannelData>();
        public DungeonData DungeonData;
        public float Timer;
        public CardData CampfireCardData;
        /// <summary>
        /// Asset id of the challenge set the challenge belongs to.
        /// </summary>
        public string ChallengeSet;
    }
}
