/*
 * Plays input scripts to a challenge's end, or drives Challenge, TokenManager and ScoreUtils
 * directly, and checks the outcome in three ways: the game states entered, console lines captured
 * by Logged, and the profile read back from disk by SavedProfile. Score reads the labels of the
 * score menu's UIScoreDisplay, so scores are checked as they are shown. Several tests seed with 9
 * and play the first 2000 frames of end.win.input to reach the same point, with the hero chosen
 * and the token bet. Run builds ScoreData by hand for the scoring test, which needs no game.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fentera.Data;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// The end of a challenge: GameState_Post scores the run by category, saves the result and the tokens it won into the
    /// profile, shows the won token's rewards and the scoreboard, and returns the challenge card to the challenge map.
    /// </summary>
    public class EndOfChallengeTests : EngineTest
    {
        [Fact]
        public void AWonChallengeIsScoredSavedAndUnlocksItsToken()
        {
            Random.InitState(9);
            // Logged takes an action with no result, so the states are returned through the
            // m_states field.
            string log = Logged(() => m_states = StartGame(Campaign, 7600, Path.Combine(DataFolder, "end.win.input")));

            Assert.Equal(new[] { "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Intro", "GameState_Map", "GameState_Post", "GameState_Start", "GameState_ChallengeMap" }, m_states);
            // A win makes the token's activation pending and never plays the lost-bet animation.
            Assert.Contains("[Log] TokenManager: ActivatePending for Token (Challenge_First)", log);
            Assert.DoesNotContain("PlayLoseBetAnimation", log);

            ProfileData profile = SavedProfile();
            // The run has ended, so no save is left to continue.
            Assert.Null(profile.SaveData);
            Assert.Equal(1, profile.ChallengeData.Single(a_data => a_data.Id == "Challenge_First").TimesCompleted);
            Assert.True(profile.LastChallengeResult.SilverToken);
            Assert.Contains("Challenge_First", profile.TokenOwners);
            // The end card's score task added the card's points (5) to its category; the score is the challenge's
            // first, so it is the best, set after the result is saved, in the profile the next save writes.
            Assert.Equal("5", Score("Special"));
            Assert.Equal("0", Score("CompletedTrialCards"));
            Assert.Equal("5", Score("Total"));
            Assert.Equal("Challenge_First", ProfileManager.Instance.Profile.TopScores.Single().ChallengeCard);
        }

        [Fact]
        public void AChallengeForfeitedFromThePauseScreenIsLost()
        {
            // The run saved in Data/inventory, standing on the map with the challenge's silver token bet on it.
            CopyDirectory(Path.Combine(DataFolder, "inventory"), m_dataPath);
            string input = Path.Combine(DataFolder, "end.lose.input");

            // The forfeit prompt's second option only closes it: the run goes on.
            Assert.Equal(new[] { "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Map" }, StartGame(Campaign, 350, input));
            Assert.NotNull(ProfileManager.Instance.Profile.SaveData);
            Assert.Equal(PlayerDeathType.None, Player.Instance.DeathType);

            // The same script is played again from a fresh start, this time for 1800 frames, which
            // carry it through the forfeit into GameState_Post.
            string log = Logged(() => m_states = StartGame(Campaign, 1800, input));
            Assert.Equal(new[] { "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Map", "GameState_Post", "GameState_Start", "GameState_ChallengeMap" }, m_states);
            Assert.Contains("[Log] TokenManager: PlayLoseBetAnimation for Challenge_First (ChallengeCard)", log);
            Assert.DoesNotContain("ActivatePending", log);
            // A forfeited run shows a total of 0.
            Assert.Equal("0", Score("Total"));

            ProfileData profile = SavedProfile();
            Assert.Null(profile.SaveData);
            Assert.Equal(0, profile.ChallengeData.Single(a_data => a_data.Id == "Challenge_First").TimesCompleted);
            // A lost challenge records no result and wins no token.
            Assert.Null(profile.LastChallengeResult);
            Assert.DoesNotContain("Challenge_First", profile.TokenOwners);
        }

        [Fact]
        public void ALostChallengeIsScoredByCategoryButLosesItsToken()
        {
            // The hero is chosen, and the challenge card's silver token bet on it; then the run scores in one category and
            // the challenge fails, which ends the dungeon.
            Random.InitState(9);
            // 2000 frames stop the run before its first level, with the bet placed.
            StartGame(Campaign, 2000, Path.Combine(DataFolder, "end.win.input"));
            var states = new List<string>();
            // Subscribed only now, so only the states entered from here on are listed.
            Game.Instance.OnGameStateEntered += a_state => states.Add(a_state.GetType().Name);
            // Worked through: WillingCurses gets 2 + 1 = 3 and Special gets 4, so the total shown
            // is 7.
            Player.Instance.AddScore(ScoreCategoryEnum.WillingCurses, ScoreUtils.GENERIC_POINTS, 2);
            Player.Instance.AddScore(ScoreCategoryEnum.WillingCurses, ScoreUtils.GENERIC_POINTS, 1);
            Player.Instance.AddScore(ScoreCategoryEnum.Special, ScoreUtils.GENERIC_POINTS, 4);
            string log = Logged(() =>
            {
                Challenge.Instance.SetStatus(Challenge.StatusType.Fail);
                // The challenge is failed before the dungeon ends, so GameState_Post scores a
                // loss.
                Challenge.Instance.Dungeon.EndDungeon();
                Step(900);
                // Action1 is held for a single frame and then released, which is one press; the
                // 900 frames before it and the 300 after let the screens play out.
                InControl.InputManager.SetControl(InControl.InputControlType.Action1, 1f);
                Step(1);
                InControl.InputManager.SetControl(InControl.InputControlType.Action1, 0f);
                Step(300);
            });

            Assert.Equal(new[] { "GameState_Post", "GameState_Start", "GameState_ChallengeMap" }, states);
            Assert.Contains("[Log] TokenManager: PlayLoseBetAnimation for Challenge_First (ChallengeCard)", log);
            Assert.DoesNotContain("ActivatePending", log);
            Assert.Equal("3", Score("WillingCurses"));
            Assert.Equal("4", Score("Special"));
            Assert.Equal("0", Score("CompletedTrialCards"));
            Assert.Equal("7", Score("Total"));

            ProfileData profile = SavedProfile();
            Assert.Equal(0, profile.ChallengeData.Single(a_data => a_data.Id == "Challenge_First").TimesCompleted);
            Assert.Null(profile.LastChallengeResult);
            Assert.DoesNotContain("Challenge_First", profile.TokenOwners);
            // A lost run still records its score as the best, with the total of 7.
            Assert.Equal(7, ScoreUtils.CalculateTotal(ProfileManager.Instance.Profile.TopScores.Single()));
        }

        [Fact]
        public void ScoresAreTotalledOverTheirCategoriesAndOnlyAHigherTotalReplacesTheBest()
        {
            var profile = new ProfileData();
            // Worked through: 10 + 3 = 13.
            ScoreData first = Run("Challenge_First", "", (ScoreCategoryEnum.Special, 10), (ScoreCategoryEnum.WillingCurses, 3));
            Assert.Equal(13, ScoreUtils.CalculateTotal(first));

            // The first run is recorded as the best, though it does not count as beating it.
            Assert.False(ScoreUtils.TrySetHighScore(profile, first));
            Assert.Same(first, profile.TopScores.Single());

            // A tie and a lower total keep the best; a higher one replaces it.
            Assert.False(ScoreUtils.TrySetHighScore(profile, Run("Challenge_First", "", (ScoreCategoryEnum.CompletedTrialCards, 13))));
            Assert.False(ScoreUtils.TrySetHighScore(profile, Run("Challenge_First", "", (ScoreCategoryEnum.Special, 5))));
            Assert.Same(first, profile.TopScores.Single());
            // Both items go into the same Special list: 7 + 7 = 14, which beats 13.
            ScoreData better = Run("Challenge_First", "", (ScoreCategoryEnum.Special, 7), (ScoreCategoryEnum.Special, 7));
            Assert.True(ScoreUtils.TrySetHighScore(profile, better));
            Assert.Same(better, profile.TopScores.Single());

            // Each companion keeps a best of its own.
            ScoreData withCompanion = Run("Challenge_First", "Companion", (ScoreCategoryEnum.Special, 1));
            // The first score for a new companion is stored like the very first one, returning
            // false, and adds a second entry.
            Assert.False(ScoreUtils.TrySetHighScore(profile, withCompanion));
            Assert.Equal(2, profile.TopScores.Count);
            // The lookup is by challenge and companion, so the run without a companion still finds
            // the 14.
            Assert.Same(better, ScoreUtils.GetHighScore(profile, Run("Challenge_First", "")));
        }

        [Fact]
        public void TheChallengeTokenIsWonOnlyBySuccessAndItsRewardsApplyOnce()
        {
            // The hero is chosen, and the challenge card's silver token bet on it, before the first level begins.
            Random.InitState(9);
            StartGame(Campaign, 2000, Path.Combine(DataFolder, "end.win.input"));
            TokenManager tokens = TokenManager.Instance;
            // True after the bet, before any result has been applied.
            Assert.True(tokens.HasUnclaimedChallengeTokens);

            // A failed status gives no token, queues nothing pending and adds no owner.
            Challenge.Instance.SetStatus(Challenge.StatusType.Fail);
            var failed = new ChallengeResultData("Challenge_First");
            tokens.ApplyPendingData(Challenge.Instance, failed, null);
            Assert.False(failed.SilverToken);
            Assert.Empty(tokens.Pending);
            Assert.DoesNotContain("Challenge_First", ProfileManager.Instance.Profile.TokenOwners);

            Challenge.Instance.SetStatus(Challenge.StatusType.Success);
            var won = new ChallengeResultData("Challenge_First");
            tokens.ApplyPendingData(Challenge.Instance, won, null);
            // Applying the same won result twice must still leave one pending entry, one owner and
            // one reward card, as the asserts below check.
            tokens.ApplyPendingData(Challenge.Instance, won, null);
            Assert.True(won.SilverToken);
            Assert.Equal("", won.GoldTokenId);
            Assert.False(tokens.HasUnclaimedChallengeTokens);
            Assert.Single(tokens.Pending);
            Assert.Single(ProfileManager.Instance.Profile.TokenOwners, "Challenge_First");
            Assert.Single(Player.Instance.DeckCardSet.Cards, a_card => a_card.CardData.Id == "Boss_TestReward");
        }

        /// <summary>
        /// Groups the items by category under the category's int value, each item carrying
        /// GENERIC_POINTS as its card id.
        /// </summary>
        private static ScoreData Run(string a_challenge, string a_companion, params (ScoreCategoryEnum category, int score)[] a_items)
        {
            var scores = new ScoreData { ChallengeCard = a_challenge, CompanionCard = a_companion };
            foreach ((ScoreCategoryEnum category, int score) item in a_items)
            {
                List<ScoreItemData> list;
                // A category that repeats is appended to its existing list, not given a new one.
                if (!scores.Scores.TryGetValue((int)item.category, out list))
                {
                    list = new List<ScoreItemData>();
                    scores.Scores.Add((int)item.category, list);
                }
                list.Add(new ScoreItemData { CardId = ScoreUtils.GENERIC_POINTS, Score = item.score });
            }
            return scores;
        }

        /// <summary>
        /// Written from inside the lambdas passed to Logged.
        /// </summary>
        private List<string> m_states;

        private static string Score(string a_label)
        {
            // Passing true includes inactive children, so the board can still be read after the
            // score menu is hidden.
            UIScoreDisplay board = MenuManager.Instance.ScoreMenu.GetComponentInChildren<UIScoreDisplay>(true);
            return board.transform.Find(a_label).GetComponent<UILabel>().text;
        }

        private static void CopyDirectory(string a_from, string a_to)
        {
            foreach (string file in Directory.GetFiles(a_from, "*", SearchOption.AllDirectories))
            {
                // The relative path keeps subfolders, so the copied tree matches the source.
                string target = Path.Combine(a_to, Path.GetRelativePath(a_from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                // Passing true overwrites files already present in the data folder.
                File.Copy(file, target, true);
            }
        }

        private static ProfileData SavedProfile()
        {
            // Reads the file as written, not the profile held in memory.
            byte[] saved = File.ReadAllBytes(ProfileUtils.GetPlayerProfilePath(Game.Platform.None));
            return ProfileUtils.LoadPlayerProfile(ProfileUtils.ReadProfileCollectionData(saved), 0);
        }

        private static string Logged(System.Action a_run)
        {
            var output = new StringWriter();
            TextWriter console = System.Console.Out;
            // Every Console write during the action goes into the buffer.
            System.Console.SetOut(output);
            try
            {
                a_run();
            }
            finally
            {
                // Restored in finally, so an assert failing inside the action does not leave the
                // console redirected for later tests.
                System.Console.SetOut(console);
            }
            return output.ToString();
        }
    }
}
