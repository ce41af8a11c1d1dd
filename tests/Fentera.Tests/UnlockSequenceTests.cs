using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// The challenge map's unlock sequence: the won run of Data/end.win.input completes the first challenge, which meets the
    /// second challenge's requirement (its tier asks for one completed challenge); back on the challenge map the
    /// sequence's prop plays its "start" state (the campaign's "animators" bundle), whose events unlock the second
    /// challenge's tab, and the state machine's exit ends the sequence. The presses are Data/unlock.input.
    /// </summary>
    public class UnlockSequenceTests : EngineTest
    {
        private string InputPath
        {
            get { return Path.Combine(DataFolder, "unlock.input"); }
        }

        private static UIChallengeNavTab Tab(string a_challengeId)
        {
            return Object.FindObjectsOfType<UIChallengeNavTab>().Single(a_tab => a_tab.ChallengeCardPrefab.CardData.Id == a_challengeId);
        }

        [Fact]
        public void AWonChallengeUnlocksTheNextChallengeThatThePlayerThenPicks()
        {
            Random.InitState(9);
            List<string> states = null;
            string log = Logged(() => states = StartGame(Campaign, 7400, InputPath));

            Assert.Equal(new[] { "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Intro", "GameState_Map", "GameState_Post", "GameState_Start", "GameState_ChallengeMap" }, states);
            // The sequence has played: the result is cleared, the second challenge open, and picking it (the press during
            // the sequence moved nothing) opens the deck builder on it.
            Assert.Null(ProfileManager.Instance.Profile.LastChallengeResult);
            Assert.False(Tab("Challenge_Second").Locked);
            Assert.Contains("[Log] [CHALLENGEMAP] Activate Challenge Challenge_Second", log);
            Assert.DoesNotContain("Activate Challenge Challenge_First", log);
        }

        [Fact]
        public void TheUnlockedTabStaysLockedUntilTheSequenceUnlocksItAndTheMapWaitsForItsEnd()
        {
            Random.InitState(9);
            // The map is back and the sequence prepared: the first challenge is shown as not yet completed, the second
            // locked behind its tier; the result waits to be played.
            StartGame(Campaign, 7060, InputPath);
            Assert.True(Tab("Challenge_Second").Locked);
            Assert.NotNull(ProfileManager.Instance.Profile.LastChallengeResult);
            ChallengeMapUnlockSequence sequence = ChallengeMap.Instance.UnlockSequence;
            Animator animator = sequence.GetComponent<Animator>();
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("start"));

            // Its events have unlocked the tab, counting the unlocks down; the state's end leaves its state machine, which
            // ends the sequence and clears the result.
            Step(30);
            Assert.False(Tab("Challenge_Second").Locked);
            Assert.Equal(0, animator.GetInteger("numUnlocks"));
            Assert.NotNull(ProfileManager.Instance.Profile.LastChallengeResult);
            Step(20);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
            Assert.Null(ProfileManager.Instance.Profile.LastChallengeResult);
        }
    }
}
