/*
 * Each test saves a profile with hand-made challenge records, then restarts the game so that the
 * records are loaded. It then either plays challengemap.input from the attract screen or calls the
 * challenge set's requirement checks directly. Tabs are found in the scene by their card prefab,
 * and the hovered one comes from the main selection category, so the checks read the map as a
 * player would see it.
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
    /// The challenge map as a player reaches it from the attract screen: the campaign's two challenges, the second in
    /// a tier that one completed challenge unlocks. The presses are the input script Data/challengemap.input.
    /// </summary>
    public class ChallengeMapTests : EngineTest
    {
        /// <summary>
        /// A played profile in slot 0 with a_challengeData as its challenge records.
        /// </summary>
        private void SavePlayedProfile(params ChallengeData[] a_challengeData)
        {
            // The game must be running so that ProfileManager has a profile to append to. The
            // records take effect only through the caller's next StartGame, which loads what
            // SaveAsync wrote.
            StartGame(Campaign, 60);
            ProfileManager.Instance.Profile.ChallengeData.AddRange(a_challengeData);
            ProfileManager.Instance.SaveAsync();
        }

        private static List<UIChallengeNavTab> Tabs()
        {
            // Nav tabs without a card prefab are left out, so only challenge tabs are counted.
            return Object.FindObjectsOfType<UIChallengeNavTab>().Where(a_tab => a_tab.ChallengeCardPrefab != null).ToList();
        }

        private static UIChallengeNavTab Tab(string a_id)
        {
            // Fails if no tab, or more than one tab, shows the id.
            return Tabs().Single(a_tab => a_tab.ChallengeCardPrefab.CardData.Id == a_id);
        }

        private static UIChallengeNavTab HoveredTab()
        {
            UISelectable hovered = UISelectionManager.GetSelection(SelectionCategory.Main).HoveredObject;
            // Null when nothing is hovered or the hovered object is not a challenge tab.
            return hovered != null ? hovered.GetComponent<UIChallengeNavTab>() : null;
        }

        [Fact]
        public void TheLockedChallengeIsRefusedAndTheOpenOneOpensTheDeckBuilder()
        {
            // Attempted but never completed, so the next tier stays locked.
            SavePlayedProfile(new ChallengeData { Id = "Challenge_First", TimesAttempted = 1 });

            List<string> states = StartGame(Campaign, 800, Path.Combine(DataFolder, "challengemap.input"));

            Assert.Equal(new[] { "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Attract", "GameState_ChallengeMap" }, states);
            // Sorted so the check does not depend on the order FindObjectsOfType returns.
            Assert.Equal(new[] { "Challenge_First", "Challenge_Second" }, Tabs().Select(a_tab => a_tab.ChallengeCardPrefab.CardData.Id).OrderBy(a_id => a_id));
            Assert.False(Tab("Challenge_First").Locked);
            // The second tab names the tier requirement as the one it failed, because the first
            // challenge has no completion yet.
            Assert.IsType<TierChallengeRequirement>(Tab("Challenge_Second").FailedRequirement);

            // The locked tab swallowed its press: only the first challenge was made, and its deck builder has gone back
            // to the map, which hovers the tab again.
            Assert.Equal("Challenge_First", Challenge.Instance.Id);
            Assert.IsType<DeckBuilderState_Back>(DeckBuilder.Instance.GetComponent<DeckBuilderStateMachine>().ActiveState);
            Assert.Same(Tab("Challenge_First"), HoveredTab());
            // The map's selection group is enabled again after the return from the deck builder.
            Assert.True(ChallengeMap.Instance.SelectableGroup.enabled);
            // A refused press adds no record for the locked challenge to the profile.
            Assert.DoesNotContain(ProfileManager.Instance.Profile.ChallengeData, a_data => a_data.Id == "Challenge_Second");
        }

        [Fact]
        public void ACompletedChallengeUnlocksTheNextTierAndShowsItsStatus()
        {
            // One completion meets the tier requirement for the second challenge.
            SavePlayedProfile(new ChallengeData { Id = "Challenge_First", TimesAttempted = 2, TimesCompleted = 1 });

            StartGame(Campaign, 500, Path.Combine(DataFolder, "challengemap.input"));

            UIChallengeNavTab first = Tab("Challenge_First");
            UIChallengeNavTab second = Tab("Challenge_Second");
            Assert.True(first.Completed);
            // One completion shows the silver border but not the gold one.
            Assert.True(first.transform.Find("SilverBorder").GetComponent<UISprite>().enabled);
            Assert.False(first.transform.Find("GoldBorder").GetComponent<UISprite>().enabled);
            Assert.False(second.Locked);
            Assert.False(second.Completed);
            // The map hovers the first open challenge not yet completed.
            Assert.Same(second, HoveredTab());

            ChallengeSet challengeSet = ChallengeManager.Instance.ChallengeSet;
            List<ChallengeData> challengeData = ProfileManager.Instance.Profile.ChallengeData;
            // With the first challenge completed, tier index 1 is the highest open tier and index
            // 2 is the next locked one, so the set holds at least three tiers.
            Assert.Same(challengeSet.ChallengeTiers[1], challengeSet.GetHighestAvailableTier(challengeData));
            Assert.Same(challengeSet.ChallengeTiers[2], challengeSet.GetNextLockedTier(challengeData));
        }

        [Fact]
        public void RequirementsAreCheckedStoryFirstThenTier()
        {
            SavePlayedProfile(new ChallengeData { Id = "Challenge_First", TimesAttempted = 1 });
            // Restarted without an input script, only to load the saved profile.
            StartGame(Campaign, 60);

            ChallengeSet challengeSet = ChallengeManager.Instance.ChallengeSet;
            Challenge first = challengeSet.ChallengeTiers[0].ChallengeCardPrefabs.Single().ChallengePrefab;
            Challenge second = challengeSet.ChallengeTiers[1].ChallengeCardPrefabs.Single().ChallengePrefab;
            // These lists are passed straight to the checks, independent of the saved profile.
            var none = new List<ChallengeData>();
            var firstCompleted = new List<ChallengeData> { new ChallengeData { Id = "Challenge_First", TimesCompleted = 1 } };
            var firstAttempted = new List<ChallengeData> { new ChallengeData { Id = "Challenge_First", TimesAttempted = 3 } };

            Assert.Null(Challenge.CheckRequirements(first, none));
            Assert.IsType<TierChallengeRequirement>(Challenge.CheckRequirements(second, none));
            // Three attempts without a completion still fail the tier requirement; a single
            // completion passes it.
            Assert.IsType<TierChallengeRequirement>(Challenge.CheckRequirements(second, firstAttempted));
            Assert.Null(Challenge.CheckRequirements(second, firstCompleted));
            // With no records at all, tier 0 is open and tier 1 is the next locked one.
            Assert.Same(challengeSet.ChallengeTiers[1], challengeSet.GetNextLockedTier(none));
            Assert.Same(challengeSet.ChallengeTiers[0], challengeSet.GetHighestAvailableTier(none));

            // A challenge that is not a story challenge fails on that before its tier is looked at.
            second.Data.Story = false;
            Assert.IsType<ChallengeStoryRequirement>(Challenge.CheckRequirements(second, firstCompleted));
            // Even with no records at all, the story failure is the one reported.
            Assert.IsType<ChallengeStoryRequirement>(Challenge.CheckRequirements(second, none));
        }
    }
}
