using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    /// <summary>
    /// One grid position of a map layout, with the cards and spices that start on it.
    /// </summary>
    [Serializable]
    public class MapSlotData
    {
        /// <summary>
        /// The slot's MapLayoutSlot.Category flags as an integer; 0 means no slot at this position.
        /// </summary>
        public int AllowedCategories;

        /// <summary>
        /// Set on the slot where the player enters the map.
        /// </summary>
        public bool Entry;

        /// <summary>
        /// Cards placed on the slot when the map is built; an entry with an empty id places
        /// nothing.
        /// </summary>
        public List<CardData> CardData = new List<CardData>();

        public List<SpiceData> SpiceData = new List<SpiceData>();

        public MapSlotData()
        {
        }

        /// <summary>
        /// Copies a_data with lists and entries of its own.
        /// </summary>
        public MapSlotData(MapSlotData a_data)
        {
            AllowedCategories = a_data.AllowedCategories;
            Entry = a_data.Entry;

            for (int i = 0; i < a_data.CardData.Count; i++)
            {
                CardData cardData = a_data.CardData[i];
                CardData.Add(cardData is EncounterCardData ? new EncounterCardData(cardData) : new CardData(cardData));
            }

            for (int i = 0; i < a_data.SpiceData.Count; i++)
            {
                SpiceData.Add(new SpiceData(a_data.SpiceData[i]));
            }
        }
    }
}
