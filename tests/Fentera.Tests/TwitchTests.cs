using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fentera.Data;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// The chat link as a streamer runs it: the saved configuration (Data/twitch/PlayerPrefs.json) turns it on with a
    /// login, the host's loopback chat server stands for the chat and the chat port setting points the game at it. Once
    /// the intro has dealt the first challenge, the gift vote runs on the map and the viewers of the input script vote.
    /// </summary>
    public class TwitchTests : EngineTest
    {
        private const int k_seed = 4;

        private void Configure()
        {
            Directory.CreateDirectory(m_dataPath);
            File.Copy(Path.Combine(DataFolder, "twitch", "PlayerPrefs.json"), Path.Combine(m_dataPath, "PlayerPrefs.json"));
            Random.InitState(k_seed);
        }

        private static string[] Shown(string a_child)
        {
            UITwitchGift gift = Object.FindObjectOfType<UITwitchGift>();
            return gift.GetComponentsInChildren<UITwitchGiftOption>().Select(a_option => a_option.transform.Find(a_child).GetComponent<UILabel>().text).ToArray();
        }

        [Fact]
        public void TheTenthMessageOfAGiftVoteBringsTheLeadingGiftAndATieGoesToTheFirst()
        {
            Configure();

            StartGame(Campaign, 1900, Path.Combine(DataFolder, "twitch.input"));

            TwitchManager twitch = TwitchManager.Instance;
            Assert.True(twitch.IsConnected);
            // Four votes each: the first listed gift (A, whichever the draw put first) is given, and a new vote starts
            // with the counter empty.
            UITwitchMessage message = Object.FindObjectOfType<UITwitchMessage>();
            Assert.StartsWith("Chat sent a gift: A ", message.transform.Find("Label").GetComponent<UILabel>().text);
            // The draw put the gold first: its card's task gave the hero its ten gold. Once the gift has gone, the hero
            // choice under it takes the presses: the dungeon begins (the challenge card's listeners double the gold and
            // add one), and the map's focus saves it.
            ProfileCollectionData collection = ProfileUtils.ReadProfileCollectionData(File.ReadAllBytes(ProfileUtils.GetPlayerProfilePath(Game.Platform.None)));
            Assert.Equal(21, ProfileUtils.LoadPlayerProfile(collection, 0).SaveData.PlayerData.Gold);
            Assert.Equal(0, twitch.GiftHandler.GiftCounter);
            Assert.NotNull(twitch.GiftVote);
            Assert.Equal(new[] { "A", "B" }, Shown("Name"));
            Assert.Equal("0 / 10", Object.FindObjectOfType<UITwitchGift>().transform.Find("Counter").GetComponent<UILabel>().text);
        }

        [Fact]
        public void AGiftDuringAnEncountersPageGivesTheControllerBackToTheMapOnceItHasGone()
        {
            Configure();

            // The gift's card runs after the page, whose map focus has been and gone: the gift's own end focuses the
            // map again, so the second move is taken.
            string log = Logged(() => StartGame(Campaign, 3381, Path.Combine(DataFolder, "twitch.gift.page.input")));
            Assert.Contains("Activating Card Fortune_GiftGold (FortuneCard)", log);
            Assert.Contains("Activating Card Encounter_TestDeck (EncounterCard)", log);
        }

        [Fact]
        public void AGiftDuringAShopOnTheSecondLevelGivesTheControllerBackToTheMapOnceItHasGone()
        {
            Configure();

            // From the second level on, the level's exit has taken the map menu off the stack: once the shop and the
            // gift's card have gone, the map has the controller all the same, and the dungeon's end card is taken.
            List<string> states = null;
            string log = Logged(() => states = StartGame(Campaign, 8800, Path.Combine(DataFolder, "twitch.gift.shop.input")));
            Assert.Contains("Activating Card Encounter_TestEnd (EncounterCard)", log);
            Assert.Equal("GameState_Post", states.Last());
            // The shop run's eleven gold and the gift's ten.
            Assert.Equal(21, Player.Instance.Gold.Get());
        }

        [Fact]
        public void EachViewerHoldsOneVoteAndAMessageThatNamesNoGiftIsNoVote()
        {
            Configure();

            StartGame(Campaign, 900, Path.Combine(DataFolder, "twitch_votes.input"));

            TwitchManager.Vote vote = TwitchManager.Instance.GiftVote;
            Assert.Equal(2, vote.TotalCount);
            Assert.Equal(new[] { 0, 2 }, vote.Options.Select(a_option => a_option.Count));
            Assert.Equal(new[] { "0%", "100%" }, Shown("Votes"));
            Assert.Equal(4, TwitchManager.Instance.GiftHandler.GiftCounter);
        }
    }
}
