/*
 * A serializable record of a run's card piles as plain lists of CardData. Every list starts empty
 * rather than null, so a fresh or partly filled record can be read and appended to without checks.
 * It keeps the main decks, their discard piles, a generic discard, a banish pile, and two
 * stockpiles with their discards.
 */
using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    /// <summary>
    /// The cards of every deck of a run in progress, one list a deck.
    /// </summary>
    [Serializable]
    public class DeckData
    {
        public List<CardData> EncounterDeck = new List<CardData>();
        public List<CardData> MonsterDeck = new List<CardData>();
        public List<CardData> CompanionDeck = new List<CardData>();
        public List<CardData> EquipmentDeck = new List<CardData>();
        public List<CardData> BlessingDeck = new List<CardData>();
        public List<CardData> CurseDeck = new List<CardData>();

        /// <summary>
        /// Holds the cards of the deck named GainDeck.
        /// </summary>
        public List<CardData> SupplyDeck = new List<CardData>();
        public List<CardData> PainDeck = new List<CardData>();
        /// <summary>
        /// Not every main deck has a discard list here: the companion deck has none.
        /// </summary>
        public List<CardData> EncounterDiscardDeck = new List<CardData>();
        public List<CardData> MonsterDiscardDeck = new List<CardData>();
        public List<CardData> EquipmentDiscardDeck = new List<CardData>();
        public List<CardData> BlessingDiscardDeck = new List<CardData>();
        public List<CardData> CurseDiscardDeck = new List<CardData>();
        public List<CardData> SupplyDiscardDeck = new List<CardData>();
        public List<CardData> PainDiscardDeck = new List<CardData>();
        public List<CardData> GenericDiscardDeck = new List<CardData>();
        public List<CardData> BanishDeck = new List<CardData>();
        /// <summary>
        /// Stockpiles and their discards exist only for the encounter and equipment decks.
        /// </summary>
        public List<CardData> EncounterStockpile = new List<CardData>();
        public List<CardData> EquipmentStockpile = new List<CardData>();
        public List<CardData> EncounterStockpileDiscard = new List<CardData>();
        public List<CardData> EquipmentStockpileDiscard = new List<CardData>();
    }
}
