using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// Mods as a player sets them up: two workshop items the local user subscribes to (Data/workshop, under the data
    /// folder's Steam/workshop) are installed into the content folder's mod/ folder at the start and loaded; on the save
    /// slot screen (Data/mods.input) slot 0 is set to use mods and picked, and the add-on menu that opens switches both
    /// mods on. The content folder is a copy of the campaign, since installing writes into it.
    /// </summary>
    public class ModTests : EngineTest
    {
        private string Assets
        {
            get { return Path.Combine(m_dataPath, "assets"); }
        }

        private static void CopyFolder(string a_from, string a_to)
        {
            foreach (string file in Directory.GetFiles(a_from, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(a_to, Path.GetRelativePath(a_from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
        }

        [Fact]
        public void ModsSwitchedOnForASlotAreKeptInItAndTurnAchievementsOff()
        {
            CopyFolder(Campaign, Assets);
            CopyFolder(Path.Combine(DataFolder, "workshop"), Path.Combine(m_dataPath, "Steam", "workshop"));
            StartGame(Assets, 800, Path.Combine(DataFolder, "newgame.nomods.input"));

            List<string> states = StartGame(Assets, 1300, Path.Combine(DataFolder, "mods.input"));

            Assert.Equal(new[] { "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Attract", "GameState_ChallengeMap", "GameState_Profile", "GameState_Start", "GameState_Attract" }, states);
            Assert.True(Directory.Exists(Path.Combine(Assets, "mod", "placeholdermod")));
            Assert.Equal(new[] { "oldmod", "placeholdermod" }, ModManager.Instance.Mods.Select(a_mod => a_mod.ModName).OrderBy(a_name => a_name));
            // The slot was saved as one that uses mods; the mods switched on are in it, for its next save.
            Assert.True(ProfileUtils.ReadProfileCollectionData(File.ReadAllBytes(ProfileUtils.GetPlayerProfilePath(Game.Platform.None))).Slots[0].UsesMods);
            Assert.Equal(0, ProfileManager.Instance.SaveSlot);
            Assert.Equal(new[] { "oldmod", "placeholdermod" }, ProfileManager.Instance.SaveSlotData.Mods.Select(a_mod => a_mod.Name).OrderBy(a_name => a_name));

            Achievement achievement = AchievementManager.Instance.Achievements[0];
            AchievementManager.Instance.UnlockAchievement(achievement);
            Assert.False(achievement.IsUnlocked);
        }
    }
}
