/*
 * Sets or appends localized text on a UILabel through its UILocalize component. The three shorter
 * SetLabelText overloads pass a null library, which falls back to UIManager.StringLibrary, and a
 * null colour scheme key. Both full methods pass nulls to UILocalize when the reader is missing,
 * has no key, or its key is not in the chosen library. If the label has no UILocalize, they log an
 * error and show the raw key instead.
 */
using System.Linq;
using UnityEngine;


public static class UIUtils
{
    public static void SetLabelText(UILabel a_label, IStringLibraryReader a_reader, params object[] a_parameters)
    {
        // The null library makes the full overload fall back to UIManager.StringLibrary.
        SetLabelText(a_label, a_reader, (StringLibrary)null, null, a_parameters);
    }

    public static void SetLabelText(UILabel a_label, IStringLibraryReader a_reader, string a_colourSchemeKey, params object[] a_parameters)
    {
        SetLabelText(a_label, a_reader, (StringLibrary)null, a_colourSchemeKey, a_parameters);
    }

    public static void SetLabelText(UILabel a_label, IStringLibraryReader a_reader, StringLibrary a_stringLibrary, params object[] a_parameters)
    {
        SetLabelText(a_label, a_reader, a_stringLibrary, null, a_parameters);
    }

    public static void SetLabelText(UILabel a_label, IStringLibraryReader a_reader, StringLibrary a_stringLibrary, string a_colourSchemeKey, params object[] a_parameters)
    {
        // get localize
        UILocalize localize			= a_label.GetComponent<UILocalize>();

		if (localize == null)
		{
			Debug.LogError("Missing UILocalize component " + a_label.name, a_label);
            // On this path a_reader must be non-null, because its Key is read before the null
            // check below.
            a_label.text = a_reader.Key;
			return;
		}

        StringLibrary targetLibrary = a_stringLibrary ?? UIManager.StringLibrary;
        if (a_reader == null || !a_reader.HasKey)
        {
            localize.Set(null, targetLibrary, null);
            return;
        }

        // The key is looked up in the target library before calling Set. An unknown key is handled
        // like a missing reader.
        var entryInfo = StringLibrary.GetEntryInfoByKey(a_reader.Key, targetLibrary);
        if (entryInfo == null)
        {
            localize.Set(null, targetLibrary, null);
            return;
        }

		localize.Set(a_reader, targetLibrary, a_colourSchemeKey, a_parameters);
    }

    /// <summary>
    /// Mirrors SetLabelText but calls UILocalize.Append. Because a_colourSchemeKey is optional,
    /// extra parameters can be passed only after it is given explicitly.
    /// </summary>
    public static void AppendText(UILabel a_label, IStringLibraryReader a_reader, StringLibrary a_stringLibrary, string a_colourSchemeKey = null, params object[] a_parameters)
    {
        UILocalize localize = a_label.GetComponent<UILocalize>();

        if (localize == null)
        {
            Debug.LogError("Missing UILocalize component " + a_label.name, a_label);
            a_label.text = a_reader.Key;
            return;
        }

        StringLibrary targetLibrary = a_stringLibrary ?? UIManager.StringLibrary;
        if (a_reader == null || !a_reader.HasKey)
        {
            localize.Append(null, targetLibrary, null);
            return;
        }

        var entryInfo = StringLibrary.GetEntryInfoByKey(a_reader.Key, targetLibrary);
        if (entryInfo == null)
        {
            localize.Append(null, targetLibrary, null);
            return;
        }

        localize.Append(a_reader, targetLibrary, a_colourSchemeKey, a_parameters);
    }
}
