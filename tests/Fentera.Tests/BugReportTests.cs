using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// The bug report form as a player uses it (Data/bugreport.input): held open with the right stick button, the
    /// known bugs tab looked at, the fields typed, sent once with an empty description and once filled in. The known
    /// bugs come from the address the code asks for, served to the WWW stand-in from Data/www.
    /// </summary>
    public class BugReportTests : EngineTest
    {
        private const string k_wwwRootSetting = "FENTERA_WWW_ROOT";

        [Fact]
        public void AFilledInFormWritesOneReportNamedByItsTitleWithItsLogCompressedAndTheKnownBugsAreRead()
        {
            System.Environment.SetEnvironmentVariable(k_wwwRootSetting, Path.Combine(DataFolder, "www"));
            try
            {
                StartGame(Campaign, 400, Path.Combine(DataFolder, "bugreport.input"));
            }
            finally
            {
                System.Environment.SetEnvironmentVariable(k_wwwRootSetting, null);
            }

            Assert.Equal(new[] { "Placeholder known bug", "Placeholder fixed bug" }, ExistingBugReportManager.Instance.Issues.Select(a_issue => a_issue.Title));
            Assert.Equal(100, ExistingBugReportManager.Instance.Issues[1].FixedInVersion);

            // The send with an empty description made nothing; the title's '/' cannot stand in a folder name.
            string report = Directory.GetDirectories(Path.Combine(m_dataPath, "BugReports")).Single();
            Assert.Matches(new Regex("^Placeholder title-crash_[0-9]{12}$"), Path.GetFileName(report));
            string[] lines = File.ReadAllLines(Path.Combine(report, "Report.txt"));
            Assert.Equal("-BUG REPORT (USER GENERATED)-", lines[0]);
            Assert.Contains("Title: Placeholder title/crash", lines);
            Assert.Contains("Description: A placeholder description.", lines);
            Assert.Contains("Email: player@example.invalid", lines);
            Assert.Contains("Build: 100", lines);

            // The log and the save are copied beside the report, the log also compressed; the screenshot is moved in.
            Assert.True(File.Exists(Path.Combine(report, "player_data.profile")));
            string log = File.ReadAllText(Path.Combine(report, "output_log.txt"));
            Assert.Contains("Getting existing issues", log);
            using (var compressed = new GZipStream(File.OpenRead(Path.Combine(report, "output_log.txt.gz")), CompressionMode.Decompress))
            using (var reader = new StreamReader(compressed))
            {
                Assert.Equal(log, reader.ReadToEnd());
            }
            string screenshot = Path.GetFileName(Directory.GetFiles(report, "BugReportScreenshot_*.png").Single());
            Assert.False(File.Exists(Path.Combine(m_dataPath, screenshot)));
        }
    }
}
