/*
 * Keeps utility cards as serializable entries that pair each card with its modifier prefab, and
 * static helpers add, remove and find entries by card. Init stores the data and calls Load on each
 * entry that has a prefab. CreateUtilityModifiers then instantiates each entry's loaded prefab
 * under this object and sets the entry's card as the modifier's owner. Init must run first,
 * because CreateUtilityModifiers reads the stored data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Utilities : MonoBehaviour
{
    [Serializable]
    public class ModifierData : Modifier.Data<UtilityCard>
    {
    }

    [Serializable]
    public class Data
    {
        public List<ModifierData> ModifierData = new List<ModifierData>();

        public IEnumerable<UtilityCard> UtilityCards
        {
            get
            {
                for (int i = 0; i < ModifierData.Count; i++)
                {
                    yield return ModifierData[i].Card;
                }
            }
        }
    }

    Data m_data;

    Modifier[] m_modifiers;


    public void Init(Data a_data)
    {
        m_data = a_data;

        if (m_data.ModifierData != null)
        {
            for (int i = 0; i < m_data.ModifierData.Count; i++)
            {
                var modifierData = m_data.ModifierData[i];

                if (modifierData != null && modifierData.Prefab != null)
                {
                    modifierData.Load();
                }
            }
        }
    }

    public void CreateUtilityModifiers()
    {
        if (m_data.ModifierData != null)
        {
            // The array's indexes match ModifierData, and entries without a prefab leave null
            // slots.
            m_modifiers = new Modifier[m_data.ModifierData.Count];

            for (int i = 0; i < m_data.ModifierData.Count; i++)
            {
                var modifierData = m_data.ModifierData[i];

                if (modifierData.Prefab != null)
                {
                    m_modifiers[i] = ObjectUtils.Instantiate(modifierData.Load(), transform, true);

                    m_modifiers[i].Owner = modifierData.Card;
                }
            }
        }
    }

    public static void Add(Data a_data, UtilityCard a_card)
    {
        var modifierData = new ModifierData
        {
            Prefab = a_card.Modifier,
            Card = a_card
        };

        a_data.ModifierData.Add(modifierData);
    }

    /// <summary>
    /// Removes only the first entry whose card matches.
    /// </summary>
    public static void Remove(Data a_data, UtilityCard a_card)
    {
        for (int i = 0; i < a_data.ModifierData.Count; i++)
        {
            if (a_data.ModifierData[i].Card == a_card)
            {
                a_data.ModifierData.RemoveAt(i);
                break;
            }
        }
    }

    public static bool Contains(Data a_data, UtilityCard a_card)
    {
        for (int i = 0; i < a_data.ModifierData.Count; i++)
        {
            if (a_data.ModifierData[i].Card == a_card)
            {
                return true;
            }
        }

        return false;
    }
}
