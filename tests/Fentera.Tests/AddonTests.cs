using System.Collections.Generic;
using System.Linq;
using Fentera.Data;
using Steamworks;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// Addons as GameState_Start applies them: the campaign's addon sets are a paid set (store content 1001), a free set
    /// and an automatic one whose addon asks for a completed first challenge. The platform answers store content not
    /// owned; only these tests own it, and give it back when they end.
    /// </summary>
    public class AddonTests : EngineTest
    {
        private static readonly AppId_t k_paidContent = new AppId_t(1001);

        private static AddonSet Set(string a_id)
        {
            return AssetManager.Instance.AddonSets.GetById(a_id);
        }

        private static ChallengeData Added(ProfileData a_profile)
        {
            return a_profile.ChallengeData.SingleOrDefault(a_challenge => a_challenge.Id == "Challenge_First" && a_challenge.TimesAttempted == 0);
        }

        [Fact]
        public void ContentThatIsNotOwnedStaysLockedAndTheStartGoesOnToTheIntro()
        {
            List<string> states = StartGame(Campaign, 60);

            Assert.Equal(new[] { "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Intro" }, states);
            Assert.False(Set("AddonSet_Paid").IsUnlocked);
            Assert.False(Set("AddonSet_Free").IsUnlocked);
            Assert.True(Set("AddonSet_Auto").IsUnlocked);
            // The automatic set's addon waits for its challenge to be completed.
            Assert.Null(Added(ProfileManager.Instance.Profile));
            Assert.Equal(new[] { "AddonSet_Auto" }, AddonManager.GetAvailableAddons(false).Select(a_set => a_set.Id));
            Assert.Equal(new[] { "AddonSet_Paid", "AddonSet_Free", "AddonSet_Auto" }, AddonManager.GetAvailableAddons(true).Select(a_set => a_set.Id));
        }

        [Fact]
        public void OwnedContentIsAppliedAtTheStartOnce()
        {
            SteamApps.SetOwnedForTest(k_paidContent, true);
            try
            {
                List<string> states = StartGame(Campaign, 60);

                Assert.True(Set("AddonSet_Paid").IsUnlocked);
                Assert.NotNull(Added(ProfileManager.Instance.Profile));
                // The added challenge makes the new profile one that has played.
                Assert.Equal(new[] { "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Attract" }, states.Take(4));
                Assert.False(AddonManager.Instance.ApplyNewAddons());
                Assert.Single(ProfileManager.Instance.Profile.ChallengeData);
            }
            finally
            {
                SteamApps.SetOwnedForTest(k_paidContent, false);
            }
        }

        [Fact]
        public void AFreeSetUnlocksOnceActivatedAndItsAddonReachesTheProfileOnTheNextApply()
        {
            StartGame(Campaign, 60);
            AddonSet free = Set("AddonSet_Free");
            ProfileData profile = ProfileManager.Instance.Profile;
            profile.ChallengeData.Clear();

            Assert.True(AddonManager.Instance.ActivateFreeAddon(free));
            Assert.False(AddonManager.Instance.ActivateFreeAddon(free));
            Assert.True(free.IsUnlocked);
            Assert.Null(Added(profile));
            Assert.True(AddonManager.Instance.ApplyNewAddons());
            Assert.NotNull(Added(profile));

            Assert.True(AddonManager.Instance.DeactivateFreeAddon(free));
            Assert.False(free.IsUnlocked);
        }
    }
}
