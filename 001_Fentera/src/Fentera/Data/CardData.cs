using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    /// <summary>
    /// The saved state of one card. A card prefab holds its authored copy; every live card holds a
    /// copy of its own, so changing one never reaches another.
    /// </summary>
    [Serializable]
    public class CardData
    {
        /// <summary>
        /// The id of the card prefab, shared by every copy of that card.
        /// </summary>
        public string Id;

        /// <summary>
        /// Unique to one live copy of a card.
        /// </summary>
        public string InstanceId;

        /// <summary>
        /// Set on cards made during play rather than dealt from a deck; draws skip them unless
        /// asked to include transient cards.
        /// </summary>
        public bool InstantiatedOnDemand;

        public int ScoreValue;

        /// <summary>
        /// A CardRarity value that replaces the card's own rarity; -1 means no override.
        /// </summary>
        public int OverrideRarity = -1;

        /// <summary>
        /// Clears OverrideRarity when the card is discarded.
        /// </summary>
        public bool ResetOverrideOnDiscard;

        public string MarkId;

        public CardSortMethodData SortMethodData;

        public BlackboardData BlackboardData;

        public bool MapAppendage;

        public bool Pinned;

        public bool Hidden;

        /// <summary>
        /// Marks a card every player owns from the start.
        /// </summary>
        public bool Default;

        public bool Locked;

        public KeyData KeyData = new KeyData();

        public int Difficulty;

        public CardData()
        {
        }

        /// <summary>
        /// Copies every field of a_data, with a KeyData of its own; a null a_data leaves the
        /// defaults.
        /// </summary>
        public CardData(CardData a_data)
        {
            if (a_data == null)
            {
                return;
            }

            Id = a_data.Id;
            InstanceId = a_data.InstanceId;
            InstantiatedOnDemand = a_data.InstantiatedOnDemand;
            ScoreValue = a_data.ScoreValue;
            OverrideRarity = a_data.OverrideRarity;
            ResetOverrideOnDiscard = a_data.ResetOverrideOnDiscard;
            MarkId = a_data.MarkId;
            SortMethodData = a_data.SortMethodData;
            BlackboardData = a_data.BlackboardData;
            MapAppendage = a_data.MapAppendage;
            Pinned = a_data.Pinned;
            Hidden = a_data.Hidden;
            Default = a_data.Default;
            Locked = a_data.Locked;
            // KeyData is changed in place during play, so each copy gets its own.
            KeyData = new KeyData();
            if (a_data.KeyData != null)
            {
                KeyData.Ints = new Dictionary<string, int>(a_data.KeyData.Ints);
                KeyData.Strings = new Dictionary<string, string>(a_data.KeyData.Strings);
            }
            Difficulty = a_data.Difficulty;
        }
    }
}
