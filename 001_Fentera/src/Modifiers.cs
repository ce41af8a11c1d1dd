using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The blessings and curses on the player controller. The Data record lists the equipped modifier
/// cards; the static methods work on it alone, so they run without a Modifiers instance.
/// </summary>
public class Modifiers : MonoBehaviour
{
    [Serializable]
    public class ModifierData : Modifier.Data<ModifierCard>
    {
    }

    [Serializable]
    public class Data
    {
        public List<ModifierData> Blessings = new List<ModifierData>();
        public List<ModifierData> Curses = new List<ModifierData>();
    }

    private Data m_data;
    private Modifier[] m_blessings;
    private Modifier[] m_curses;

    /// <summary>
    /// Loads the prefabs of every entry that has one.
    /// </summary>
    public void Init(Data a_data)
    {
        m_data = a_data;
        Load(m_data.Blessings);
        Load(m_data.Curses);
    }

    /// <summary>
    /// Replaces any blessings made before.
    /// </summary>
    public void CreateBlessings()
    {
        DestroyAll(m_blessings);
        m_blessings = Create(m_data.Blessings);
    }

    public void CreateCurses()
    {
        DestroyAll(m_curses);
        m_curses = Create(m_data.Curses);
    }

    /// <summary>
    /// Blessing cards go to the blessings, curse cards to the curses. A card is listed once, so
    /// adding it again does nothing.
    /// </summary>
    public static void Add(Data a_data, ModifierCard a_card)
    {
        if (Contains(a_data, a_card))
        {
            return;
        }

        var modifierData = new ModifierData
        {
            Prefab = a_card.Modifier,
            Card = a_card
        };

        GetList(a_data, a_card).Add(modifierData);
    }

    public static void Remove(Data a_data, ModifierCard a_card)
    {
        RemoveFrom(a_data.Blessings, a_card);
        RemoveFrom(a_data.Curses, a_card);
    }

    public static bool Contains(Data a_data, ModifierCard a_card)
    {
        return IndexOf(a_data.Blessings, a_card) >= 0 || IndexOf(a_data.Curses, a_card) >= 0;
    }

    private static List<ModifierData> GetList(Data a_data, ModifierCard a_card)
    {
        return a_card.Type == ModifierCard.ModifierType.Curse ? a_data.Curses : a_data.Blessings;
    }

    private static int IndexOf(List<ModifierData> a_list, ModifierCard a_card)
    {
        for (int i = 0; i < a_list.Count; i++)
        {
            if (a_list[i] != null && a_list[i].Card == a_card)
            {
                return i;
            }
        }
        return -1;
    }

    private static void RemoveFrom(List<ModifierData> a_list, ModifierCard a_card)
    {
        int index = IndexOf(a_list, a_card);
        if (index >= 0)
        {
            a_list.RemoveAt(index);
        }
    }

    private static void Load(List<ModifierData> a_list)
    {
        for (int i = 0; i < a_list.Count; i++)
        {
            ModifierData modifierData = a_list[i];
            if (modifierData != null && modifierData.Prefab != null)
            {
                modifierData.Load();
            }
        }
    }

    /// <summary>
    /// One slot per entry, so indices match the data; entries without a prefab leave a null slot.
    /// Each instance is owned by its card.
    /// </summary>
    private Modifier[] Create(List<ModifierData> a_list)
    {
        Modifier[] modifiers = new Modifier[a_list.Count];
        for (int i = 0; i < a_list.Count; i++)
        {
            ModifierData modifierData = a_list[i];
            if (modifierData == null || modifierData.Prefab == null)
            {
                continue;
            }

            Modifier prefab = modifierData.Load();
            if (prefab != null)
            {
                modifiers[i] = ObjectUtils.Instantiate(prefab, transform, true);
                modifiers[i].Owner = modifierData.Card;
            }
        }
        return modifiers;
    }

    private static void DestroyAll(Modifier[] a_modifiers)
    {
        if (a_modifiers == null)
        {
            return;
        }
        for (int i = 0; i < a_modifiers.Length; i++)
        {
            if (a_modifiers[i] != null)
            {
                Destroy(a_modifiers[i].gameObject);
            }
        }
    }
}
