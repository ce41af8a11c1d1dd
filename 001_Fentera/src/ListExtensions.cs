using System.Collections.Generic;

/// <summary>
/// List helpers that match items by reference rather than by Equals, so engine objects that
/// compare equal to null after being destroyed are still found, and a shuffle driven by the
/// engine's random state.
/// </summary>
public static class ListExtensions
{
    /// <summary>
    /// Index of the first element that is the very same object as a_item, or -1.
    /// </summary>
    public static int IndexOfRef<T>(this List<T> a_list, T a_item) where T : class
    {
        for (int i = 0; i < a_list.Count; ++i)
        {
            if (ReferenceEquals(a_list[i], a_item))
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// True when the very same object as a_item is in the list.
    /// </summary>
    public static bool ContainsRef<T>(this List<T> a_list, T a_item) where T : class
    {
        return IndexOfRef(a_list, a_item) >= 0;
    }

    /// <summary>
    /// Removes the first element that is the very same object as a_item; false when there is none.
    /// </summary>
    public static bool RemoveRef<T>(this List<T> a_list, T a_item) where T : class
    {
        int index = IndexOfRef(a_list, a_item);
        if (index < 0)
        {
            return false;
        }

        a_list.RemoveAt(index);
        return true;
    }

    /// <summary>
    /// Fisher-Yates shuffle in place, drawing from UnityEngine.Random so a seeded run deals the
    /// same order.
    /// </summary>
    public static void Shuffle<T>(this List<T> a_list)
    {
        for (int i = a_list.Count - 1; i > 0; --i)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T item = a_list[i];
            a_list[i] = a_list[j];
            a_list[j] = item;
        }
    }
}
