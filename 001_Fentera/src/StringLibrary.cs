/*
 * Stores translatable text as entries, each with a GUID key, alongside locales whose value lists
 * run parallel to the entries by index. Refresh builds a key-to-getter dictionary whose getters
 * read the value at lookup time for LanguageManager's current language, falling back to the
 * default locale with '?' marks. A lookup that misses in this library searches nested libraries,
 * then libraries from IStringLibraryProxy components, depth first. Any change to the entry list
 * must be followed by Refresh, since each getter captures an index. Awake registers each library
 * in the static List.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class StringLibrary : MonoBehaviour
{
    public static List<StringLibrary> List = new List<StringLibrary>();

    [SerializeField]
    private string m_name;
    public string Name { get { return m_name; } set { m_name = value; } }
    [SerializeField]
    private List<StringLibraryEntry> m_entries = new List<StringLibraryEntry>();
    /// <summary>
    /// Starts with an English locale, so DefaultLocale resolves while DefaultLanguage stays "en".
    /// </summary>
    [SerializeField]
    private List<Locale> m_locales = new List<Locale> { new Locale("en") };
    private List<StringLibrary> m_nestedLibraries = new List<StringLibrary>();
    /// <summary>
    /// Built by Refresh and null until then, which LocaliseInternal(key) checks.
    /// </summary>
    protected Dictionary<string, VariableRef<string>> m_dictionary;

    public List<StringLibraryEntry> Entries { get { return m_entries; } }
    public List<Locale> Locales { get { return m_locales; } }
    public Locale DefaultLocale { get { return GetLocale(LanguageManager.DefaultLanguage); } }

    /// <summary>
    /// Returns the first match in this library, or else recurses into nested libraries depth first;
    /// the result's StringLibrary is the library that owns the entry. That library must have a
    /// default-language locale, because its value at the same index goes into the result.
    /// </summary>
    public static StringLibraryEntryInfo GetEntryInfoByKey(string a_key, StringLibrary a_lib)
    {
        for (int entryIndex = 0; entryIndex < a_lib.Entries.Count; entryIndex++)
        {
            var entry = a_lib.Entries[entryIndex];
            if (entry.Key == a_key)
            {
                return new StringLibraryEntryInfo(entry, a_lib, a_lib.DefaultLocale.Values[entryIndex]);
            }
        }

        foreach (var lib in a_lib.NestedLibraries)
        {
            var entryInfo = GetEntryInfoByKey(a_key, lib);
            if (entryInfo != null)
            {
                return entryInfo;
            }
        }

        return null;
    }

    public static StringLibraryEntryInfo GetEntryInfoByName(string a_name, StringLibrary a_lib)
    {
        for (int entryIndex = 0; entryIndex < a_lib.Entries.Count; entryIndex++)
        {
            var entry = a_lib.Entries[entryIndex];
            if (entry.Name == a_name)
            {
                return new StringLibraryEntryInfo(entry, a_lib, a_lib.DefaultLocale.Values[entryIndex]);
            }
        }

        foreach (var lib in a_lib.NestedLibraries)
        {
            var entryInfo = GetEntryInfoByName(a_name, lib);
            if (entryInfo != null)
            {
                return entryInfo;
            }
        }

        return null;
    }

    /// <summary>
    /// Example: a library on an object with a Card component gets "!0" plus a fresh GUID, and one
    /// with an Encounter gets "!1". Card wins if both are present, and other libraries get the bare
    /// GUID. Each call yields a new ID.
    /// </summary>
    public static string GenerateStringLibraryID(StringLibrary a_stringLibrary)
    {
        string guid = Guid.NewGuid().ToString();
        string prefix = string.Empty;

        var cardComponent = a_stringLibrary as Component;
        if (cardComponent != null)
        {
            if (cardComponent.GetComponent<Card>() != null)
            {
                prefix = "0";
            }
            else if (cardComponent.GetComponent<Encounter>() != null)
            {
                prefix = "1";
            }
        }

        if (!string.IsNullOrEmpty(prefix))
        {
            prefix = "!" + prefix;
        }

        return string.Format("{0}{1}", prefix, guid);
    }

    public virtual void Awake()
    {
        List.Add(this);
        // Builds the dictionary right away, so lookups need not rebuild it.
        Refresh();
    }

    protected virtual void OnDestroy()
    {
        List.RemoveRef(this);
    }

    public string Localise(string a_key)
    {
        string returnValue = LocaliseInternal(a_key);
        // Reached only when the key is missing from this library and every nested one; a key that
        // exists but has no translation returns an empty string instead. A null or empty key gives
        // "****".
        if (returnValue == null)
        {
            return "**" + a_key + "**";
        }
        return returnValue;
    }

    public string Localise(string a_key, string a_locale)
    {
        string returnValue = LocaliseInternal(a_key, a_locale);
        if (returnValue == null)
        {
            return "**" + a_key + "**";
        }
        return returnValue;
    }

    private string LocaliseInternal(string a_key)
    {
        // Covers lookups made before Refresh has ever run.
        if (m_dictionary == null) Refresh();

        if (string.IsNullOrEmpty(a_key))
        {
            Debug.LogError("Trying to localise a null key in the string library " + Name);
            return null;
        }

        VariableRef<string> valueRef = null;
        if (m_dictionary.TryGetValue(a_key, out valueRef))
        {
            return valueRef.Get();
        }

        foreach (StringLibrary subLib in NestedLibraries)
        {
            string value = subLib.LocaliseInternal(a_key);
            if (value != null)
            {
                return value;
            }
        }
        return null;
    }

    private string LocaliseInternal(string a_key, string a_locale)
    {
        if (string.IsNullOrEmpty(a_key))
        {
            Debug.LogError("Trying to localise a null key in the string library " + Name + " for locale " + a_locale);
            return null;
        }

        // The current language takes the dictionary path, so it gets the default-locale fallback
        // and the '?' marks. Unity's bool test also treats a destroyed manager as absent.
        if (LanguageManager.Instance && a_locale == LanguageManager.Instance.CurrentLanguage)
        {
            return LocaliseInternal(a_key);
        }

        // Other locales are read raw, with no fallback and no marks, so an empty value is returned
        // as is and ends the nested search. If this library lacks the locale, the search moves on
        // to nested libraries.
        Locale value = m_locales.FirstOrDefault(l => l.LanguageCode == a_locale);
        if (value != null)
        {
            var keyIndex = m_entries.FindIndex(e => e.Key == a_key);
            if (keyIndex != -1)
            {
                return value.Values[keyIndex];
            }
        }

        foreach (StringLibrary subLib in NestedLibraries)
        {
            string returnValue = subLib.LocaliseInternal(a_key, a_locale);
            if (returnValue != null)
            {
                return returnValue;
            }
        }
        return null;
    }

    public StringLibraryEntry AddKey(string a_name, IStringLibraryReader a_owner = null)
    {
        return AddKey(a_name, a_owner, string.Empty);
    }

    public StringLibraryEntry AddKey(string a_name, IStringLibraryReader a_owner, string a_defaultValue)
    {
        // The entry gets a fresh GUID key; a_name becomes only its Name.
        StringLibraryEntry newEntry = new StringLibraryEntry(a_name);
        m_entries.Add(newEntry);

        var defaultLocale = DefaultLocale;
        // Adding one value per locale keeps every Values list the same length as m_entries:
        // a_defaultValue goes to the default locale and an empty string to the others.
        foreach (Locale locale in m_locales)
        {
            locale.Values.Add(locale != defaultLocale ? string.Empty : a_defaultValue);
        }

        if (a_owner != null)
        {
            a_owner.SetKey(newEntry.Key, this);
        }

        // Rebuilt so the new key is in the dictionary.
        Refresh();
        return newEntry;
    }

    public StringLibraryEntry AddKey(IStringLibraryReader a_owner)
    {
        // The reader's current Key becomes the new entry's Name, and the new GUID key is handed
        // back to the reader through SetKey.
        return AddKey(a_owner.Key, a_owner);
    }

    public void RemoveKey(string a_key, bool a_silent = false)
    {
        // This lookup also searches nested libraries; a key found only in a nested library is
        // left alone, as only this library's own entries are removed.
        var entryInfo = GetEntryInfoByKey(a_key, this);
        if (entryInfo != null)
        {
            bool shouldRemoveKey = true;

            if (shouldRemoveKey && m_entries.Contains(entryInfo.Entry))
            {
                // The same index is removed from every locale to keep the lists parallel. Refresh
                // follows because later entries shift down: removing index 1 of 3 moves the old
                // index 2 to 1, and a getter still capturing 2 would read past the end.
                int indexToRemove = m_entries.IndexOf(entryInfo.Entry);
                m_entries.RemoveAt(indexToRemove);
                foreach (Locale locale in m_locales)
                {
                    locale.Values.RemoveAt(indexToRemove);
                }

                Refresh();
            }
        }
    }

    public void RemoveKey(IStringLibraryReader a_reader, bool a_silent = false)
    {
        // Null readers and readers without a key are ignored, and only this library's own entries
        // are matched.
        if (a_reader == null || !a_reader.HasKey) return;

        var entry = m_entries.FirstOrDefault(e => e.Key == a_reader.Key);
        if (entry != null)
        {
            RemoveKey(entry.Key, a_silent);
        }
    }


    public bool HasKey(string a_key)
    {
        return m_entries.Any(e => e.Key == a_key);
    }

    /// <summary>
    /// Checks this library and its direct nested libraries only, since it calls HasKey on them.
    /// Unlike GetEntryInfoByKey, it returns false for a key two levels down.
    /// </summary>
    public bool HasNestedKey(string a_key)
    {
        if (HasKey(a_key))
        {
            return true;
        }

        foreach (StringLibrary lib in NestedLibraries)
        {
            if (lib.HasKey(a_key)) {
                return true;
            }
        }

        return false;
    }

    public void Rename(string a_key, string a_newName)
    {
        // Can rename an entry owned by a nested library. The key is unchanged, so no Refresh is
        // needed.
        var entryInfo = GetEntryInfoByKey(a_key, this);
        if (entryInfo != null)
        {
            entryInfo.Entry.Name = a_newName;
        }
    }

    public void Refresh()
    {
        m_dictionary = new Dictionary<string, VariableRef<string>>();
        for (int loopIndex = 0; loopIndex < m_entries.Count; loopIndex++)
        {
            // A fresh local on each pass gives each closure its own index. The for-loop variable
            // itself is shared, so closures over it would all read m_entries.Count.
            int index = loopIndex;
            Func<string> getter = () => GetValue(index);
            // Dictionary.Add throws on a duplicate key; Validate reports duplicates separately.
            m_dictionary.Add(m_entries[loopIndex].Key, new VariableRef<string>(getter, null));
        }
    }

    private string GetValue(int a_index)
    {
        // Uses the default code when no LanguageManager exists.
        string desiredLanguageCode = LanguageManager.DefaultLanguage;
        if(LanguageManager.Instance != null)
        {
            desiredLanguageCode = LanguageManager.Instance.CurrentLanguage;
        }

        string returnValue = string.Empty;
        var locale = GetLocale(desiredLanguageCode);
        if(locale != null)
        {
            returnValue = locale.Values[a_index];
        }

        // Example: if the current language is "de" and the German value is empty or the locale is
        // missing, an English "Attack" comes back as "?Attack?"; if English is empty too, the
        // result is empty. This branch requires a default-language locale.
        if (string.IsNullOrEmpty(returnValue) && desiredLanguageCode != LanguageManager.DefaultLanguage)
        {
            var defaultLocale = GetLocale(LanguageManager.DefaultLanguage);
            returnValue = defaultLocale.Values[a_index];
            if (!string.IsNullOrEmpty(returnValue))
            {
                returnValue = "?" + returnValue + "?";
            }
        }

        return returnValue;
    }

    private Locale GetLocale(string a_languageCode)
    {
        // The first locale with that code wins; returns null when none matches.
        for (int localeIndex = 0; localeIndex < Locales.Count; localeIndex++)
        {
            Locale locale = Locales[localeIndex];
            if (locale.LanguageCode == a_languageCode)
            {
                return locale;
            }
        }

        return null;
    }

    private bool Validate()
    {
        bool success = true;

        // Logs every duplicated key and every locale of the wrong length instead of stopping at
        // the first problem.
        var duplicatedEntries = m_entries.GroupBy(k => k.Key).Where(k => k.Count() > 1);
        foreach (var duplicatedEntry in duplicatedEntries)
        {
            Debug.LogError("String Library " + this + " contains duplicate key " + duplicatedEntry.Key, this);
            success = false;
        }

        for (int localeIndex = 0; localeIndex < Locales.Count; localeIndex++)
        {
            Locale locale = Locales[localeIndex];
            if (locale.Values.Count != m_entries.Count)
            {
                Debug.LogError("Number of Keys and Values do not match in Locales[" + localeIndex + "](" + locale.LanguageCode + ":" + locale.ToString() + ")", this);
                success = false;
            }
        }

        return success;
    }

    public void AddNestedLibrary(StringLibrary a_stringLibrary)
    {
        // There is no duplicate check, so a library added twice is searched twice.
        m_nestedLibraries.Add(a_stringLibrary);
    }

    public void RemoveNestedLibtrary(StringLibrary a_stringLibrary)
    {
        m_nestedLibraries.Remove(a_stringLibrary);
    }

    /// <summary>
    /// Yields the explicit nested libraries in insertion order, then those offered by
    /// IStringLibraryProxy components on this GameObject. As a lazy iterator, it fetches the
    /// components again on each enumeration, and only if enumeration gets that far.
    /// </summary>
    public virtual IEnumerable<StringLibrary> NestedLibraries
    {
        get
        {
            if (m_nestedLibraries != null)
            {
                foreach (StringLibrary lib in m_nestedLibraries)
                {
                    yield return lib;
                }
            }

            var proxies = GetComponents<IStringLibraryProxy>();
            foreach (var proxy in proxies)
            {
                foreach (var lib in proxy.ProxyStringLibraries)
                {
                    yield return lib;
                }
            }
        }
    }
}
