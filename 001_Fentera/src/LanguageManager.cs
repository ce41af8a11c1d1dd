/*
 * Tracks the active language code as a scene singleton and, when it changes, swaps proxy fonts,
 * calls every registered observer and then asks the 2D UI to re-anchor. Static helpers convert
 * between Unity's SystemLanguage, the TextLanguage enum, short language codes and .NET cultures,
 * with English as the fallback for anything unlisted. Observers register through static methods,
 * so registration does not need an instance and survives one being destroyed. For each listed
 * language, TextLanguageToCode and LanguageCodeToTextLanguage round-trip to the same value.
 */
using Fentera.Settings;
using Fentera.Settings.Models;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LanguageManager : MonoBehaviour
{
    /// <summary>
    /// Public and mutable. Awake copies it into the current language, so changing it later does not
    /// change CurrentLanguage, but StringLibrary reads it on each lookup as its fallback locale.
    /// </summary>
    public static string DefaultLanguage = "en";
    /// <summary>
    /// Set by the most recent Awake. OnDestroy clears it only if it still points to the instance
    /// being destroyed.
    /// </summary>
    private static LanguageManager m_instance;
    /// <summary>
    /// Static, so observers outlive any instance. Duplicates are allowed, and each copy is
    /// notified.
    /// </summary>
    private static List<ILanguageObserver> m_languageObservers = new List<ILanguageObserver>();
    /// <summary>
    /// Per-language sets of replacement fonts; SetSubs picks one of these sets by language code.
    /// </summary>
    [SerializeField] private List<FontSubSet> m_fontSubSets = new List<FontSubSet>();
    /// <summary>
    /// Fonts whose replacement gets retargeted; they are matched to a set's entries by Key.
    /// </summary>
    [SerializeField] private List<FontSub> m_proxyFonts = new List<FontSub>();
    private string m_currentLanguage;

    public static LanguageManager Instance { get { return m_instance; } }

    public string CurrentLanguage
    {
        get
        {
            return m_currentLanguage;
        }
        set
        {
            // Assigning the code that is already current does nothing, so no font swap or
            // notification happens.
            if (m_currentLanguage != value)
            {
                m_currentLanguage = value;
                // Fonts are swapped first, so they are already switched by the time observers are
                // called.
                SetSubs(m_currentLanguage);
                for (int observerIndex = 0; observerIndex < m_languageObservers.Count; observerIndex++)
                {
                    // Observers are called in registration order.
                    m_languageObservers[observerIndex].OnLanguageChanged(m_currentLanguage);
                }
                if (UI2D.Instance != null)
                {
                    // BroadcastMessage calls UpdateAnchors on every component of the UI2D object
                    // and its children. DontRequireReceiver stops it logging an error when no
                    // component defines the method.
                    UI2D.Instance.BroadcastMessage("UpdateAnchors", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    /// <summary>
    /// Unity's Portuguese maps to Brazilian Portuguese, and both Chinese and ChineseSimplified map
    /// to simplified Chinese. No system language yields SpanishLatinAmerica, and anything unlisted,
    /// ChineseTraditional included, becomes English.
    /// </summary>
    public static TextLanguage SystemLanguageToTextLanguage(SystemLanguage a_systemLanguage)
    {
        switch (a_systemLanguage)
        {
            case SystemLanguage.French:
                return TextLanguage.French;
            case SystemLanguage.German:
                return TextLanguage.German;
            case SystemLanguage.Spanish:
                return TextLanguage.Spanish;
            case SystemLanguage.Russian:
                return TextLanguage.Russian;
            case SystemLanguage.Japanese:
                return TextLanguage.Japanese;
            case SystemLanguage.Korean:
                return TextLanguage.Korean;
            case SystemLanguage.Italian:
                return TextLanguage.Italian;
            case SystemLanguage.Portuguese:
                return TextLanguage.PortugueseBrazil;
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
                return TextLanguage.ChineseSimplified;
            case SystemLanguage.Polish:
                return TextLanguage.Polish;
            default:
                return TextLanguage.English;
        }
    }

    public static string TextLanguageToCode(TextLanguage a_systemLanguage)
    {
        switch (a_systemLanguage)
        {
            case TextLanguage.French:
                return "fr";
            case TextLanguage.German:
                return "de";
            case TextLanguage.Spanish:
                return "es";
            case TextLanguage.Russian:
                return "ru";
            case TextLanguage.Japanese:
                return "ja";
            case TextLanguage.Korean:
                return "ko";
            case TextLanguage.Italian:
                return "it";
            case TextLanguage.PortugueseBrazil:
                return "pt-br";
            case TextLanguage.ChineseSimplified:
                return "zh";
            case TextLanguage.Polish:
                return "pl";
            case TextLanguage.SpanishLatinAmerica:
                return "es-lat";
            default:
                return "en";
        }
    }

    /// <summary>
    /// Matching is exact and case-sensitive, so "FR" or "pt-BR" falls through to the default and
    /// returns English.
    /// </summary>
    public static TextLanguage LanguageCodeToTextLanguage(string a_languageCode)
    {
        switch (a_languageCode)
        {
            case "fr":
                return TextLanguage.French;
            case "de":
                return TextLanguage.German;
            case "es":
                return TextLanguage.Spanish;
            case "ru":
                return TextLanguage.Russian;
            case "ja":
                return TextLanguage.Japanese;
            case "ko":
                return TextLanguage.Korean;
            case "it":
                return TextLanguage.Italian;
            case "pt-br":
                return TextLanguage.PortugueseBrazil;
            case "zh":
                return TextLanguage.ChineseSimplified;
            case "pl":
                return TextLanguage.Polish;
            case "es-lat":
                return TextLanguage.SpanishLatinAmerica;
            default:
                return TextLanguage.English;
        }
    }

    /// <summary>
    /// Expects the lowercase codes produced by TextLanguageToCode; unknown codes get en-US.
    /// </summary>
    public static System.Globalization.CultureInfo LanguageCodeToCultureInfo(string a_languageCode)
    {
        switch (a_languageCode)
        {
            case "fr":
                return System.Globalization.CultureInfo.GetCultureInfo("fr-FR");
            case "de":
                return System.Globalization.CultureInfo.GetCultureInfo("de-DE");
            case "es":
                return System.Globalization.CultureInfo.GetCultureInfo("es-ES");
            case "ru":
                return System.Globalization.CultureInfo.GetCultureInfo("ru-RU");
            case "ja":
                return System.Globalization.CultureInfo.GetCultureInfo("ja-JP");
            case "ko":
                return System.Globalization.CultureInfo.GetCultureInfo("ko-KR");
            case "it":
                return System.Globalization.CultureInfo.GetCultureInfo("it-IT");
            case "pt-br":
                return System.Globalization.CultureInfo.GetCultureInfo("pt-BR");
            case "zh":
                return System.Globalization.CultureInfo.GetCultureInfo("zh-CN");
            case "pl":
                return System.Globalization.CultureInfo.GetCultureInfo("pl-PL");
            // Latin American Spanish uses the same es-ES culture as "es".
            case "es-lat":
                return System.Globalization.CultureInfo.GetCultureInfo("es-ES");
            default:
                return System.Globalization.CultureInfo.GetCultureInfo("en-US");
        }
    }

    private void Awake()
    {
        m_instance = this;
        // Sets the field directly and bypasses the setter, so no font swap or observer call
        // happens at startup. A later assignment of the same code is then a no-op.
        m_currentLanguage = DefaultLanguage;
    }

    private void OnDestroy()
    {
        // Leaves the reference alone when a newer instance's Awake has already replaced this one.
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    public static void Add(ILanguageObserver a_observer)
    {
        m_languageObservers.Add(a_observer);
    }

    public static void Remove(ILanguageObserver a_observer)
    {
        // Removes only the first matching registration.
        m_languageObservers.Remove(a_observer);
    }

    private void SetSubs(string a_languageCode)
    {
        // Example: with sets for "en" and "ja", switching to "de" finds no match and uses the
        // first set in the list. With no sets at all, fonts are left as they are.
        var fontSubSet = m_fontSubSets.FirstOrDefault(s => s.LanguageCode == a_languageCode);
        if(fontSubSet == null && m_fontSubSets.Count > 0)
        {
            fontSubSet = m_fontSubSets[0];
        }

        if(fontSubSet != null)
        {
            foreach (var sub in fontSubSet.FontSubs)
            {
                // Subs whose Key matches no proxy font are skipped.
                var proxyFont = m_proxyFonts.FirstOrDefault(a_p => a_p.Key == sub.Key);
                if(proxyFont != null)
                {
                    proxyFont.Font.replacement = sub.Font;
                    // Reassigns the replacement font's material shader to whatever Shader.Find
                    // returns for the same shader name.
                    proxyFont.Font.replacement.material.shader = Shader.Find(proxyFont.Font.replacement.material.shader.name);
                }
            }
        }
    }
}
