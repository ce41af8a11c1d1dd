using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    /// <summary>
    /// Statistics of a whole run: the combat stats of each combat fought so far.
    /// </summary>
    [Serializable]
    public class ChallengeStatsData
    {
        public List<CombatStatsData> CombatStatsData = new List<CombatStatsData>();

        public ChallengeStatsData()
        {
        }

        /// <summary>
        /// Deep copy: the combat stats are copied too, so neither object changes the other.
        /// </summary>
        public ChallengeStatsData(ChallengeStatsData a_source)
        {
            if (a_source == null)
            {
                return;
            }

            foreach (CombatStatsData combatStats in a_source.CombatStatsData)
            {
                CombatStatsData.Add(new CombatStatsData(combatStats));
            }
        }
    }
}
