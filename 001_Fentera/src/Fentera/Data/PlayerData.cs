using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    /// <summary>
    /// The player's stats and run totals in a run in progress.
    /// </summary>
    [Serializable]
    public class PlayerData
    {
        /// <summary>
        /// Base value of the max health stat.
        /// </summary>
        public float MaxHealth;
        public float Health;
        public int Food;
        public int Gold;
        public int Fame;

        /// <summary>
        /// Base values of the defence stats.
        /// </summary>
        public float DefenceArmour;
        public float DefenceHelm;
        public float DefenceShield;
        public float DefenceRings;
        public float DefenceTotal;

        public float TotalHealingEating;
        public float TotalHealingFortune;
        public float TotalHealingCombat;
        public float TotalHealingOther;
        public float TotalDamageEating;
        public float TotalDamageFortune;
        public float TotalDamageCombat;
        public float TotalDamageOther;
        public int TotalFood;
        public int TotalGold;
        public int TotalFame;
        public int EncounterCounter;
        public ScoreData RunScore = new ScoreData();

        /// <summary>
        /// The last shield worn, or null when there was none.
        /// </summary>
        public CardData LastShieldCardData;
        /// <summary>
        /// Tokens won in the run and not yet banked.
        /// </summary>
        public List<TokenOwnerData> TokenOwnerData = new List<TokenOwnerData>();
        /// <summary>
        /// True when the challenge's own token is no longer among the pending tokens.
        /// </summary>
        public bool GoldTokenLost;
    }
}
