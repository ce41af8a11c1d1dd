using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One language of a StringLibrary: its language code and one value per library entry, in entry
/// order.
/// </summary>
[Serializable]
public class Locale
{
    [SerializeField]
    private string m_id;
    [SerializeField]
    private List<string> m_values = new List<string>();

    /// <summary>
    /// The language code, for example "en" or "pt-br".
    /// </summary>
    public string Id { get { return m_id; } }

    /// <summary>
    /// Same as Id; StringLibrary looks locales up by it.
    /// </summary>
    public string LanguageCode { get { return m_id; } }

    /// <summary>
    /// Values[i] is the text of the library's Entries[i].
    /// </summary>
    public List<string> Values { get { return m_values; } }

    private Locale()
    {
    }

    public Locale(string a_id)
    {
        m_id = a_id;
    }

    public Locale(string a_id, List<string> a_values)
    {
        m_id = a_id;
        m_values = a_values ?? new List<string>();
    }

    public override string ToString()
    {
        return m_id;
    }
}
