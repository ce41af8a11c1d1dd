/*
 * A serializable key into a string library, resolved to text through whichever StringLibrary is
 * passed in at lookup time, plus a helper that localises StringLink arguments and turns any other
 * object into text with ToString.
 */
using System;
using NodeCanvas.Framework.Internal;
using UnityEngine;

[Serializable]
public class StringLink :  IStringLibraryReader
{
    [SerializeField]
    public string m_key;

    public StringLink()
    {
    }

    public StringLink(string a_key)
    {
        m_key = a_key;
    }

    public string Key
    {
        get { return m_key; }
    }

    public bool HasKey
    {
        get { return !String.IsNullOrEmpty(Key); }
    }

    public void SetKey(string a_key, StringLibrary a_stringLibrary)
    {
        m_key = a_key;
    }

    public void SetKey(IStringLibraryReader a_reader, StringLibrary a_stringLibrary)
    {
        // A null reader sets the key to an empty string, so HasKey becomes false.
        var plugAxis = a_reader == null ? string.Empty : a_reader.Key;
        SetKey(plugAxis, a_stringLibrary);
    }

    public string GetValue(StringLibrary a_stringLibrary)
    {
        return a_stringLibrary.Localise(Key);
    }

    public static string LocaliseParameter(object a_object, StringLibrary a_lib)
    {
        var sl = a_object as StringLink;
        // Objects that are not StringLinks fall back to ToString, so a null a_object throws here.
        return sl != null ? sl.GetValue(a_lib) : a_object.ToString();
    }
}
