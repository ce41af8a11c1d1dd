/*
 * Edits one saved map slot through single card and spice fields: Load copies the slot's values in
 * and remembers the slot, and Save writes the edited values back to it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapSlotDataWrapper : ScriptableObject
{
    private Fentera.Data.MapSlotData m_targetData;

    [EnumFlag]
    public MapLayoutSlot.Category AllowedCategories;
    public bool Entry;

    public Fentera.Data.CardData CardData;
    public Fentera.Data.SpiceData SpiceData;

    public void Load(Fentera.Data.MapSlotData a_data)
    {
        AllowedCategories = (MapLayoutSlot.Category)a_data.AllowedCategories;
        Entry = a_data.Entry;

        // Filled only when the slot holds exactly one card or spice; otherwise the fields keep
        // their previous values.
        if (a_data.CardData.Count == 1)
        {
            CardData = a_data.CardData[0];
        }

        if (a_data.SpiceData.Count == 1)
        {
            SpiceData = a_data.SpiceData[0];
        }

        m_targetData = a_data;
    }

    /// <summary>
    /// Must follow Load; each list is replaced by a one-element list holding a new copy of the
    /// edited field.
    /// </summary>
    public void Save()
    {
        m_targetData.AllowedCategories = (int)AllowedCategories;
        m_targetData.Entry = Entry;
        m_targetData.CardData = new List<Fentera.Data.CardData>() { new Fentera.Data.EncounterCardData(CardData)};
        m_targetData.SpiceData = new List<Fentera.Data.SpiceData>() { new Fentera.Data.SpiceData(SpiceData) };
    }
}
