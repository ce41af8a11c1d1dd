using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// The game's language is the one the platform runs it in (the stand-in platform follows the system's interface
    /// language). The settings screen's rows show the tests' interface strings (the bundle campaign/uistrings: English
    /// and French placeholder texts, the French one of the second quality level left empty).
    /// </summary>
    public class LanguageTests : EngineTest
    {
        /// <summary>
        /// The settings run on a system whose language is a_culture's.
        /// </summary>
        private void StartOnSystem(string a_culture)
        {
            CultureInfo culture = CultureInfo.CurrentUICulture;
            CultureInfo.CurrentUICulture = new CultureInfo(a_culture);
            try
            {
                StartGame(Campaign, 1000, Path.Combine(DataFolder, "settings.input"));
            }
            finally
            {
                CultureInfo.CurrentUICulture = culture;
            }
        }

        private static string RowText(string a_row)
        {
            foreach (UILabel label in Object.FindObjectsOfType<UILabel>())
            {
                if (label.name == "Value" && label.transform.parent.name == a_row)
                {
                    return label.text;
                }
            }
            return null;
        }

        [Fact]
        public void OnAFrenchSystemTheSettingsRowsShowTheFrenchStrings()
        {
            StartOnSystem("fr-FR");
            Assert.Equal("fr", LanguageManager.Instance.CurrentLanguage);
            Assert.Equal("Off (fr)", RowText("FullScreen"));
            // The second quality level has no French text: the English one shows, marked.
            Assert.Equal("?Quality 1 (en)?", RowText("Quality"));
        }

        [Fact]
        public void SwitchingTheLanguageRelocalisesTheShownLabels()
        {
            StartOnSystem("en-GB");
            Assert.Equal("en", LanguageManager.Instance.CurrentLanguage);
            Assert.Equal("Off (en)", RowText("FullScreen"));
            Assert.Equal("Quality 1 (en)", RowText("Quality"));

            LanguageManager.Instance.CurrentLanguage = "fr";

            Assert.Equal("Off (fr)", RowText("FullScreen"));
            Assert.Equal("?Quality 1 (en)?", RowText("Quality"));

            // A language the library has no locale for reads every string in English, marked.
            LanguageManager.Instance.CurrentLanguage = "de";

            Assert.Equal("?Off (en)?", RowText("FullScreen"));
            Assert.Equal("?Quality 1 (en)?", RowText("Quality"));
        }
    }
}
