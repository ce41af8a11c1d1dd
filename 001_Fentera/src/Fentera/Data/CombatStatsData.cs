using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    /// <summary>
    /// Tallies of one combat. Lists hold one entry per event, each the creature type (as int) of
    /// the AI involved.
    /// </summary>
    [Serializable]
    public class CombatStatsData
    {
        public float PlayerTotalDamage;
        public int PlayerWeaponAbilityUse;
        public int PlayerArtifactAbilityUse;
        public List<int> PlayerProneFinisher = new List<int>();
        public List<int> PlayerFlurryFinisher = new List<int>();
        /// <summary>
        /// Ripostes and block bashes.
        /// </summary>
        public List<int> PlayerRiposte = new List<int>();
        public List<int> PlayerArmourBreak = new List<int>();
        public List<int> PlayerHitBy = new List<int>();
        public List<int> PlayerCounter = new List<int>();
        public List<int> PlayerReflect = new List<int>();
        public int EnemyAISpawned;
        public List<int> EnemyAIKilled = new List<int>();
        public int FriendlyAISpawned;
        public List<int> FriendlyAIKilled = new List<int>();
        /// <summary>
        /// Union of the creature types of every enemy spawned.
        /// </summary>
        public int EnemyCreatureTypes;
        /// <summary>
        /// Creature types killed, by the id of the equipment card that killed them.
        /// </summary>
        public Dictionary<string, List<int>> ItemKillTally = new Dictionary<string, List<int>>();
        /// <summary>
        /// Creature types hit, by the id of the equipment card that hit them.
        /// </summary>
        public Dictionary<string, List<int>> ItemHitTally = new Dictionary<string, List<int>>();

        public CombatStatsData()
        {
        }

        /// <summary>
        /// Deep copy: lists and tallies are copied, so neither object changes the other.
        /// </summary>
        public CombatStatsData(CombatStatsData a_source)
        {
            if (a_source == null)
            {
                return;
            }

            PlayerTotalDamage = a_source.PlayerTotalDamage;
            PlayerWeaponAbilityUse = a_source.PlayerWeaponAbilityUse;
            PlayerArtifactAbilityUse = a_source.PlayerArtifactAbilityUse;
            PlayerProneFinisher = new List<int>(a_source.PlayerProneFinisher);
            PlayerFlurryFinisher = new List<int>(a_source.PlayerFlurryFinisher);
            PlayerRiposte = new List<int>(a_source.PlayerRiposte);
            PlayerArmourBreak = new List<int>(a_source.PlayerArmourBreak);
            PlayerHitBy = new List<int>(a_source.PlayerHitBy);
            PlayerCounter = new List<int>(a_source.PlayerCounter);
            PlayerReflect = new List<int>(a_source.PlayerReflect);
            EnemyAISpawned = a_source.EnemyAISpawned;
            EnemyAIKilled = new List<int>(a_source.EnemyAIKilled);
            FriendlyAISpawned = a_source.FriendlyAISpawned;
            FriendlyAIKilled = new List<int>(a_source.FriendlyAIKilled);
            EnemyCreatureTypes = a_source.EnemyCreatureTypes;
            ItemKillTally = CopyTally(a_source.ItemKillTally);
            ItemHitTally = CopyTally(a_source.ItemHitTally);
        }

        private static Dictionary<string, List<int>> CopyTally(Dictionary<string, List<int>> a_source)
        {
            Dictionary<string, List<int>> copy = new Dictionary<string, List<int>>();
            foreach (KeyValuePair<string, List<int>> entry in a_source)
            {
                copy.Add(entry.Key, entry.Value != null ? new List<int>(entry.Value) : new List<int>());
            }
            return copy;
        }
    }
}
