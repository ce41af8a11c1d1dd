/*
 * Holds one entry's serialized identity, a stable Key (a new GUID unless one is given) plus an
 * editable Name, and a result record pairing an entry with its owning library and default-locale
 * text.
 */
using System;

[Serializable]
public class StringLibraryEntry
{
    public string Key;
    public string Name;

    public StringLibraryEntry(string a_name)
    { Init(a_name, Guid.NewGuid().ToString()); }

    public StringLibraryEntry(string a_name, string a_key)
    { Init(a_name, a_key); }

    private void Init(string a_name, string a_key)
    {
        Key = a_key;
        Name = a_name;
    }
}

public class StringLibraryEntryInfo
{
    public StringLibraryEntry Entry;
    public StringLibrary StringLibrary;
    /// <summary>
    /// Holds the default-locale value at the entry's index.
    /// </summary>
    public string en;

    public StringLibraryEntryInfo(StringLibraryEntry a_entry, StringLibrary a_lib, string a_en)
    {
        Entry = a_entry;
        StringLibrary = a_lib;
        en = a_en;
    }
}
