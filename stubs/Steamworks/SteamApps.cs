// Stand-in for Steamworks.NET's SteamApps: no store content (DLC) is owned unless a test sets it; the game language follows the system UI culture.
using System.Collections.Generic;
using System.Globalization;

namespace Steamworks
{
    public static class SteamApps
    {
        private static readonly HashSet<AppId_t> s_owned = new HashSet<AppId_t>();

        public static bool BIsDlcInstalled(AppId_t a_appID)
        {
            return s_owned.Contains(a_appID);
        }

        public static string GetCurrentGameLanguage()
        {
            CultureInfo culture = CultureInfo.CurrentUICulture;
            switch (culture.TwoLetterISOLanguageName)
            {
                case "zh": return "schinese";
                case "fr": return "french";
                case "de": return "german";
                case "it": return "italian";
                case "ja": return "japanese";
                case "ko": return "koreana";
                case "pl": return "polish";
                case "pt": return culture.Name == "pt-BR" ? "brazilian" : "portuguese";
                case "ru": return "russian";
                case "es": return "spanish";
                default: return "english";
            }
        }

        /// <summary>
        /// Test hook: marks store content as owned or not owned. Nothing in the program calls it.
        /// </summary>
        public static void SetOwnedForTest(AppId_t a_app, bool a_owned)
        {
            if (a_owned)
            {
                s_owned.Add(a_app);
            }
            else
            {
                s_owned.Remove(a_app);
            }
        }
    }
}
