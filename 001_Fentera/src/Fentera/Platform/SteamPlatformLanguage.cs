/*
 * Converts between the game's text language enum and Steam's language code strings, in both
 * directions. Unrecognised values fall back to English either way. Both Portuguese codes read as
 * Brazilian Portuguese, so the mapping is not a perfect round trip.
 */
using Fentera.Settings.Models;

namespace Fentera.Platform
{
    public static class SteamPlatformLanguage
    {
        /// <summary>
        /// Lists the Steam codes that GetTextLanguage recognises, English included, with both
        /// Portuguese spellings present.
        /// </summary>
        public static readonly string[] SteamLanguages = new string[] 
        {
            "english",
            "schinese",
            "french",
            "german",
            "italian",
            "japanese",
            "koreana",
            "polish",
            "portuguese",   // Brazil
            "brazilian",    // Brazil
            "russian",
            "spanish"
        };

        public static string GetSteamLanguage(TextLanguage textLanguage)
        {
            switch(textLanguage)
            {
                case TextLanguage.ChineseSimplified: return "schinese";
                case TextLanguage.French: return "french";
                case TextLanguage.German: return "german";
                case TextLanguage.Italian: return "italian";
                case TextLanguage.Japanese: return "japanese";
                case TextLanguage.Korean: return "koreana";
                case TextLanguage.Polish: return "polish";
                // Brazilian Portuguese always becomes "brazilian", so "portuguese" read from Steam
                // comes back out as "brazilian".
                case TextLanguage.PortugueseBrazil: return "brazilian";
                case TextLanguage.Russian: return "russian";
                case TextLanguage.Spanish: return "spanish";
                // English, and any language without its own case here, both map to english.
                default: return "english";
            }
        }

        public static TextLanguage GetTextLanguage(string steamLanguageCode)
        {
            // A null code skips the switch and yields English, as do unknown codes and english
            // itself.
            if(steamLanguageCode != null)
            {
                switch(steamLanguageCode)
                {
                    case "schinese": return TextLanguage.ChineseSimplified;
                    case "french": return TextLanguage.French;
                    case "german": return TextLanguage.German;
                    case "italian": return TextLanguage.Italian;
                    case "japanese": return TextLanguage.Japanese;
                    case "koreana": return TextLanguage.Korean;
                    case "polish": return TextLanguage.Polish;
                    case "portuguese":
                    case "brazilian": return TextLanguage.PortugueseBrazil;
                    case "russian": return TextLanguage.Russian;
                    case "spanish": return TextLanguage.Spanish;
                }
            }

            return TextLanguage.English;
        }
    }
}
