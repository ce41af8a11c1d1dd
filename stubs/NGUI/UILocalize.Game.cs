// Stand-in for the game's extended NGUI UILocalize (it joins the game's own string libraries): builds a label's text from string-library readers, parameters and colour schemes.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class UILocalize : MonoBehaviour, ILanguageObserver
{
    private class Entry
    {
        public IStringLibraryReader Reader;
        public StringLibrary Library;
        public string ColourSchemeKey;
        public object[] Parameters;
    }

    private readonly List<Entry> m_entries = new List<Entry>();
    private bool m_observing;

    public void Set(IStringLibraryReader a_reader, StringLibrary a_library, string a_colourSchemeKey, params object[] a_parameters)
    {
        m_entries.Clear();
        Append(a_reader, a_library, a_colourSchemeKey, a_parameters);
    }

    public void Append(IStringLibraryReader a_reader, StringLibrary a_library = null, string colourSchemeKey = null, params object[] a_parameters)
    {
        if (a_reader != null)
        {
            Entry entry = new Entry();
            entry.Reader = a_reader;
            entry.Library = a_library;
            entry.ColourSchemeKey = colourSchemeKey;
            entry.Parameters = a_parameters;
            m_entries.Add(entry);
        }
        Localize();
    }

    public void Clear()
    {
        m_entries.Clear();
        Localize();
    }

    public void Localize()
    {
        UILabel label = GetComponent<UILabel>();
        if (label == null)
        {
            return;
        }
        StringBuilder text = new StringBuilder();
        for (int i = 0; i < m_entries.Count; ++i)
        {
            if (i > 0)
            {
                text.Append('\n');
            }
            text.Append(Compose(m_entries[i], label));
        }
        label.text = text.ToString();
    }

    public static bool ContainsReader(UILocalize a_localize, IStringLibraryReader a_reader)
    {
        if (a_localize == null || a_reader == null)
        {
            return false;
        }
        for (int i = 0; i < a_localize.m_entries.Count; ++i)
        {
            IStringLibraryReader reader = a_localize.m_entries[i].Reader;
            if (reader == a_reader || (reader.HasKey && reader.Key == a_reader.Key))
            {
                return true;
            }
        }
        return false;
    }

    public void OnLanguageChanged(string a_language)
    {
        Localize();
    }

    protected virtual void OnEnable()
    {
        if (!m_observing)
        {
            m_observing = true;
            LanguageManager.Add(this);
        }
    }

    protected virtual void OnDestroy()
    {
        if (m_observing)
        {
            m_observing = false;
            LanguageManager.Remove(this);
        }
    }

    private static string Compose(Entry a_entry, UILabel a_label)
    {
        StringLibrary library = a_entry.Library != null ? a_entry.Library : UIManager.StringLibrary;
        string value = a_entry.Reader.GetValue(library) ?? string.Empty;
        if (a_entry.Parameters != null)
        {
            for (int i = 0; i < a_entry.Parameters.Length; ++i)
            {
                value = value.Replace("{" + i + "}", ParameterText(a_entry.Parameters[i], library));
            }
        }
        if (!string.IsNullOrEmpty(a_entry.ColourSchemeKey) && UI2D.Instance != null && UI2D.Instance.ColourScheme != null)
        {
            UIColourScheme.ColourScheme scheme = UI2D.Instance.ColourScheme.GetTextColour(a_entry.ColourSchemeKey);
            Color colour = UIColourScheme.ApplyColourScheme(new HSBColor(a_label.color), scheme);
            value = "[" + NGUIText.EncodeColor(colour) + "]" + value + "[-]";
        }
        return value;
    }

    private static string ParameterText(object a_parameter, StringLibrary a_library)
    {
        if (a_parameter == null)
        {
            return string.Empty;
        }
        StringParam stringParam = a_parameter as StringParam;
        if (stringParam != null)
        {
            return stringParam.String;
        }
        IStringLibraryReader reader = a_parameter as IStringLibraryReader;
        if (reader != null)
        {
            return reader.GetValue(a_library);
        }
        return a_parameter.ToString();
    }
}
