using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// The game's language is the one the platform runs it in (the stand-in platform follows the system's interface
    /// language). The settings screen's rows show the tests' interface strings (the bundle campaign/uistrings: English
    /// and French placeholder texts, the French one of the second quality level left empty); a voice line's subtitle
    /// shows its card's string (the blessing Modifier_TestVoice, given by the minigames' page's fifth option).
    /// </summary>
    public class LanguageTests : EngineTest
    {
        /// <summary>
        /// The run of a_input's presses, a_frames frames, on a system whose language is a_culture's.
        /// </summary>
        private void StartOnSystem(string a_culture, int a_frames = 1000, string a_input = "settings.input")
        {
            CultureInfo culture = CultureInfo.CurrentUICulture;
            CultureInfo.CurrentUICulture = new CultureInfo(a_culture);
            try
            {
                StartGame(Campaign, a_frames, Path.Combine(DataFolder, a_input));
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

        /// <summary>
        /// The subtitle's box in the activation menu: its label's text, or null while the box is hidden.
        /// </summary>
        private static string SubtitleText()
        {
            UISubtitle box = Object.FindObjectOfType<UISubtitle>();
            return box.GetComponent<Transition>().IsShowing ? box.GetComponentInChildren<UILabel>().text : null;
        }

        [Theory]
        [InlineData("en-GB", "en")]
        [InlineData("fr-FR", "fr")]
        public void TheVoiceLineAboutAGivenCardShowsItsSubtitleInTheSystemLanguage(string a_culture, string a_language)
        {
            // The subtitle.input run up to the blessing in the zoom, the line begun at its activation.
            StartOnSystem(a_culture, 4000, "subtitle.input");
            Assert.Equal(a_language, LanguageManager.Instance.CurrentLanguage);
            Assert.Equal("Modifier_TestVoice", Card.LastActivatedCard.CardData.Id);
            Assert.Same(Card.LastActivatedCard.ActivationVoiceClip, Voice.Instance.CurrentClip);

            // The text is split into captions of at most two lines, each shown for its share of the six second clip,
            // by its words: 11 of 15 (4.4 s), then 4 (1.6 s).
            Assert.Equal("First test line of the voice (" + a_language + ").\nSecond test line (" + a_language + ").", SubtitleText());
            Step(250);
            Assert.Equal("Third test line (" + a_language + ").", SubtitleText());
            Step(100);
            Assert.Null(SubtitleText());
            Assert.Null(Voice.Instance.CurrentClip);
        }
    }
}
