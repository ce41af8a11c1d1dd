using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// The minigames an encounter's task starts: chance cards, dice, pendulum and wheel of fortune, and the rules
    /// they rest on, played on the first scene's objects once the first challenge is dealt.
    /// </summary>
    public class MinigameTests : EngineTest
    {
        /// <summary>
        /// Frames from the start until the intro has dealt the first challenge's dungeon.
        /// </summary>
        private const int k_framesToMap = 720;

        [Fact]
        public void TheChanceCardPickedWithTheControllerGivesTheEncounterItsOutcome()
        {
            // The shuffle puts a failure card right of the card dealt first on one seed, the success card on another.
            foreach ((int seed, ChanceType outcome) in new[] { (2, ChanceType.Success), (1, ChanceType.Failure) })
            {
                NewRun(seed);
                string log = Logged(() => StartGame(Campaign, 4600, Path.Combine(DataFolder, "minigame.chance.input")));

                Assert.Contains("Begin Encounter: Minigame_TestEncounter", log);
                Assert.Contains("Completed Encounter Minigame_TestEncounter", log);
                // The press while the cards were shown and shuffled picked none: the one pick is the third card.
                Assert.Single(log.Split('\n'), a_line => a_line.Contains("GameAnalytics design event: Chance:"));
                Assert.Contains("GameAnalytics design event: Chance:Medium:Minigame_TestChance" + outcome + " = 2", log);
                AssertOutcome(outcome);
            }
        }

        [Fact]
        public void TheDiceThrownFromAnEncounterGiveItsOutcomeByTheTotalAgainstTheTarget()
        {
            Random.InitState(12);
            StartGame(Campaign, 4250, Path.Combine(DataFolder, "minigame.dice.input"));
            DiceRollTask task = DiceRollTask.RunningTask;
            Assert.NotNull(task);
            Assert.Equal("Minigame_TestEncounter", Encounter.Instance.Id);
            Assert.Equal(7, task.Target);

            // The first throw falls short of the target: with one throw left, the task waits for the player.
            Step(100);
            Assert.Same(task, DiceRollTask.RunningTask);
            int dice = task.Roller.ActiveDice.Count;
            Assert.Equal(Player.Instance.DiceCount, dice);
            Assert.InRange(task.Result, dice, 6);
            Assert.Equal(1, task.RollCount);
            Press(InControl.InputControlType.Action1);

            Step(300);
            Assert.Equal(0, task.RollCount);
            Assert.Null(DiceRollTask.RunningTask);
            Assert.Null(Encounter.Instance);
            Assert.True(Map.Instance.PlayerCounter.CurrentSlot.TopCard.GetComponent<EncounterCard>().Complete);
            Assert.InRange(task.Result, dice, dice * 6);
            ChanceType outcome = task.Result >= 7 ? ChanceType.Success : ChanceType.Failure;
            Assert.Equal(outcome, task.m_chanceVar.value);
            AssertOutcome(outcome);
        }

        [Fact]
        public void ThePendulumStoppedOnThePressGivesTheZoneUnderTheBeam()
        {
            Random.InitState(2);
            string log = Logged(() => StartGame(Campaign, 4600, Path.Combine(DataFolder, "minigame.pendulum.input")));

            Assert.Contains("Completed Encounter Minigame_TestEncounter", log);
            Pendulum pendulum = Object.FindObjectOfType<Pendulum>();
            Assert.False(pendulum.IsSwinging);
            AssertOutcome(ChanceType.HugeSuccess);
        }

        [Fact]
        public void TheWheelBrakedAndNudgedGivesTheCardItStopsOn()
        {
            // One card of four is a success: the braking time drawn from the seed stops the wheel on it or not.
            foreach ((int seed, ChanceType outcome) in new[] { (12, ChanceType.Success), (1, ChanceType.Failure) })
            {
                NewRun(seed);
                string log = Logged(() => StartGame(Campaign, 4800, Path.Combine(DataFolder, "minigame.wheel.input")));

                Assert.Contains("Completed Encounter Minigame_TestEncounter", log);
                WheelOfFortune wheel = DeckManager.Instance.WheelSpinContainer.GetComponent<WheelOfFortune>();
                // The nudge taken while braking was none: the one after the stop used the wheel's only nudge.
                Assert.Equal(0, wheel.NudgesLeft);
                Assert.Empty(DeckManager.Instance.WheelSpinContainer.Cards);
                AssertOutcome(outcome);
            }
        }

        [Fact]
        public void TheBlessingsOfTheSecondPageChangeTheirMinigamesAsTheyArePlayed()
        {
            // The chance cards' blessing adds a huge success card, which is picked, and raises the shuffle to Hard.
            NewRun(24);
            string log = Logged(() => StartGame(Campaign, 4800, Path.Combine(DataFolder, "minigame.chance.blessing.input")));
            Assert.Contains("Activating Card Minigame_TestChanceBlessing (ModifierCard)", log);
            Assert.Contains("GameAnalytics design event: Chance:Medium:Minigame_TestChanceHugeSuccess = 2", log);
            Assert.Equal("Minigame_TestShuffleHard", Challenge.Instance.Dungeon.GetChanceShuffle(ChanceDifficulty.Medium).Id);
            AssertOutcome(ChanceType.HugeSuccess);

            // The dice's blessing locks the die that shows a 3 of the first throw (2, 3, 1): the second throws the others.
            NewRun(4);
            StartGame(Campaign, 4760, Path.Combine(DataFolder, "minigame.dice.blessing.input"));
            List<Die> dice = new List<Die>(DiceRollTask.RunningTask.Roller.ActiveDice);
            Assert.Equal(new[] { false, true, false }, dice.Select(a_die => a_die.MarkLocked));
            Step(100);
            Assert.Equal(new[] { 2, 3, 5 }, dice.Select(a_die => a_die.GetSideValue(Vector3.up)));
            AssertOutcome(ChanceType.Success);

            // The pendulum's blessing offers a replay after the stop on a success, at the harder swing; after the
            // replay's stop on the huge success it asks again, and with no replay left that stop is taken.
            NewRun(1);
            StartGame(Campaign, 4800, Path.Combine(DataFolder, "minigame.pendulum.blessing.input"));
            Pendulum pendulum = Object.FindObjectOfType<Pendulum>();
            Assert.Equal(ChanceType.HugeSuccess, PendulumTask.RunningTask.Result);
            Assert.True(pendulum.Replay.HasValue && !pendulum.CanPromptReplay);
            Step(200);
            Assert.Null(PendulumTask.RunningTask);
            AssertOutcome(ChanceType.HugeSuccess);

            // The wheel's blessing gives it a second nudge and the hard spin: one nudge is left after the first.
            NewRun(2);
            StartGame(Campaign, 4750, Path.Combine(DataFolder, "minigame.wheel.blessing.input"));
            WheelOfFortune wheel = DeckManager.Instance.WheelSpinContainer.GetComponent<WheelOfFortune>();
            Assert.Equal((1, 1), (wheel.NudgesLeft, wheel.DifficultyOffset));
            Step(50);
            Press(InControl.InputControlType.LeftStickRight);
            Step(150);
            Assert.Null(WheelSpinTask.RunningTask);
            AssertOutcome(ChanceType.Success);
        }

        [Fact]
        public void TheChanceShuffleIsTheDifficultyRaisedByTheDungeonWithinTheDifficultiesThereAre()
        {
            StartGame(Campaign, k_framesToMap);
            Dungeon dungeon = Challenge.Instance.Dungeon;

            Assert.Equal("Minigame_TestShuffleEasy", dungeon.GetChanceShuffle(ChanceDifficulty.Easy).Id);
            Assert.Equal("Minigame_TestShuffleHard", dungeon.GetChanceShuffle(ChanceDifficulty.Hard).Id);
            // The dungeon's difficulty lists three shuffles: a harder one plays the last.
            Assert.Equal("Minigame_TestShuffleHard", dungeon.GetChanceShuffle(ChanceDifficulty.SuperHard).Id);

            dungeon.ChanceDifficultyOffset = 1;
            Assert.Equal("Minigame_TestShuffleMedium", dungeon.GetChanceShuffle(ChanceDifficulty.Easy).Id);
            dungeon.ChanceDifficultyOffset = -4;
            Assert.Equal("Minigame_TestShuffleEasy", dungeon.GetChanceShuffle(ChanceDifficulty.Hard).Id);
        }

        [Fact]
        public void AShuffleTradesTwoCardsAtATimeAsTheSeedDraws()
        {
            StartGame(Campaign, k_framesToMap);
            CardChoice choice = UI3D.Instance.CardChoice;
            List<Card> cards = new[] { ChanceType.Success, ChanceType.Failure, ChanceType.HugeSuccess }
                .Select(a_type => (Card)ChanceCardTask.CreateChanceCard(a_type)).ToList();
            choice.SetupChoice(new CardChoice.ChoiceData { cards = cards, gambit = true });
            Step(120);
            Assert.Equal(cards, choice.Container.Cards);

            // Each swap trades two different places: three swaps of three cards never give back the order dealt.
            List<string> Shuffled(int a_seed, int a_count)
            {
                Random.InitState(a_seed);
                choice.StartCoroutine(choice.AnimatedShuffle(a_count, 2.0f));
                Step(a_count * 20 + 60);
                return choice.Container.Cards.Select(a_card => a_card.CardData.InstanceId).ToList();
            }
            List<string> dealt = cards.Select(a_card => a_card.CardData.InstanceId).ToList();
            List<string> once = Shuffled(7, 3);
            Assert.NotEqual(dealt, once);
            Assert.Equal(dealt.OrderBy(a_id => a_id), once.OrderBy(a_id => a_id));

            // The same seed from the same order draws the same swaps.
            List<Card> back = dealt.Select(a_id => cards.First(a_card => a_card.CardData.InstanceId == a_id)).ToList();
            for (int i = 0; i < back.Count; i++)
            {
                choice.Container.MoveCardIndex(back[i], i);
            }
            Assert.Equal(once, Shuffled(7, 3));

            // Two cards swap places on every trade.
            choice.EndChoice();
            choice.Container.Cards.Skip(2).ToList().ForEach(a_card => choice.Container.RemoveCard(a_card));
            List<string> two = choice.Container.Cards.Select(a_card => a_card.CardData.InstanceId).ToList();
            Assert.Equal(two, Shuffled(1, 2));
            two.Reverse();
            Assert.Equal(two, Shuffled(2, 5));
        }

        [Fact]
        public void TheDiceShowTheFaceTurnedUpAndTheTotalAddsTheDiceInPlay()
        {
            StartGame(Campaign, 2);
            DiceRoller roller = Object.FindObjectOfType<DiceGame>().DiceRoller;

            // The scene's board holds three dice: more in play are three.
            roller.SetDiceCount(5);
            Assert.Equal(3, roller.ActiveDice.Count);
            roller.SetDiceCount(2);
            Assert.Equal(2, roller.ActiveDice.Count);

            Die die = roller.ActiveDice[0];
            die.transform.rotation = Quaternion.FromToRotation(Vector3.down, Vector3.up);
            Assert.Equal(6, die.GetSideValue(Vector3.up));
            die.transform.rotation = Quaternion.FromToRotation(Vector3.forward, Vector3.up) * Quaternion.AngleAxis(40.0f, Vector3.forward);
            Assert.Equal(3, die.GetSideValue(Vector3.up));
            Assert.Equal(4, die.GetSideValue(Vector3.down));

            Random.InitState(11);
            bool rolled = false;
            roller.Roll(() => rolled = true);
            Step(100);
            Assert.True(rolled);
            int[] faces = roller.ActiveDice.Select(a_die => a_die.GetSideValue(Vector3.up)).ToArray();
            Assert.All(faces, a_face => Assert.InRange(a_face, 1, 6));
            Assert.Equal(faces.Sum(), roller.Total);

            // A locked die keeps its face through the next throw.
            roller.ActiveDice[0].MarkLocked = true;
            Quaternion locked = roller.ActiveDice[0].transform.rotation;
            for (int seed = 1; seed <= 4; seed++)
            {
                Random.InitState(seed);
                roller.Roll(null);
                Step(100);
                Assert.Equal(locked, roller.ActiveDice[0].transform.rotation);
            }
            Assert.Equal(faces[0] + roller.ActiveDice[1].GetSideValue(Vector3.up), roller.Total);
        }

        [Fact]
        public void ADiceTotalThatReachesTheTargetSucceedsAndOneShortOfItFails()
        {
            StartGame(Campaign, k_framesToMap);

            int total = 0;
            ChanceType Throw(int a_target)
            {
                var task = new DiceRollTask();
                task.m_target.value = a_target;
                bool? ended = null;
                task.ExecuteAction(null, null, null, a_success => ended = a_success);
                Step(120);
                Random.InitState(5);
                Press(InControl.InputControlType.Action1);
                Step(200);
                Assert.True(ended);
                total = task.Result;
                return task.m_chanceVar.value;
            }

            Assert.Equal(ChanceType.Success, Throw(1));
            int thrown = total;
            Assert.InRange(thrown, 3, 18);
            // The same seed throws the same total: equal to the target it succeeds, one short it fails.
            Assert.Equal(ChanceType.Success, Throw(thrown));
            Assert.Equal(thrown, total);
            Assert.Equal(ChanceType.Failure, Throw(thrown + 1));
            Assert.Equal(thrown, total);
        }

        [Fact]
        public void TheWheelHoldsEachSegmentsCardsTogetherAsManyAsItsCountsAndGivesTheCardItStopsOn()
        {
            StartGame(Campaign, k_framesToMap);
            CardContainer wheel = DeckManager.Instance.WheelSpinContainer;
            int stopped = -1;

            List<ChanceType> Spin(int a_seed, WheelSpinTask.SHUFFLE_TYPE a_shuffle)
            {
                var task = new WheelSpinTask();
                task.m_wheelData.Segments.Add(Segment(ChanceType.Success, 1));
                task.m_wheelData.Segments.Add(Segment(ChanceType.Failure, 3));
                task.m_shuffleType.value = a_shuffle;
                Random.InitState(a_seed);
                bool? ended = null;
                task.ExecuteAction(null, null, null, a_success => ended = a_success);
                Step(150);
                List<Card> onWheel = new List<Card>(wheel.Cards);
                Press(InControl.InputControlType.Action1);
                for (int i = 0; i < 300 && wheel.GetComponent<WheelOfFortune>().SelectedIndex >= 0 && ended == null; i++)
                {
                    stopped = wheel.GetComponent<WheelOfFortune>().SelectedIndex;
                    Step(1);
                }
                Step(120);
                Assert.True(ended);
                // With no nudge the card the wheel stops on is taken, and its type is the result.
                Assert.Same(onWheel[stopped], task.Result);
                Assert.Equal(((ChanceCard)task.Result).ChanceType, task.m_chanceVar.value);
                Assert.Empty(wheel.Cards);
                return onWheel.Select(a_card => ((ChanceCard)a_card).ChanceType).ToList();
            }

            var listed = new List<ChanceType> { ChanceType.Success, ChanceType.Failure, ChanceType.Failure, ChanceType.Failure };
            Assert.Equal(listed, Spin(1, WheelSpinTask.SHUFFLE_TYPE.NONE));
            // Shuffled by segment, the three failure cards stay together, before or after the one success card.
            var segments = Enumerable.Range(1, 6).Select(a_seed => Spin(a_seed, WheelSpinTask.SHUFFLE_TYPE.SHUFFLE_SEGMENTS)).ToList();
            Assert.All(segments, a_dealt => Assert.True(a_dealt.IndexOf(ChanceType.Success) % 3 == 0));
            Assert.Contains(segments, a_dealt => a_dealt[0] == ChanceType.Failure);
            Assert.Contains(segments, a_dealt => a_dealt[0] == ChanceType.Success);
            // Shuffled card by card, the success card also lands between failure cards.
            var cards = Enumerable.Range(1, 6).Select(a_seed => Spin(a_seed, WheelSpinTask.SHUFFLE_TYPE.SHUFFLE_CARDS)).ToList();
            Assert.All(cards, a_dealt => Assert.Equal(3, a_dealt.Count(a_type => a_type == ChanceType.Failure)));
            Assert.Contains(cards, a_dealt => a_dealt.IndexOf(ChanceType.Success) % 3 != 0);
        }

        [Fact]
        public void AZoneHoldsTheAnglesFromItsStartToItsEndWithTheBufferEitherSide()
        {
            StartGame(Campaign, k_framesToMap);
            Pendulum pendulum = Object.FindObjectOfType<Pendulum>();
            pendulum.Init(null, PendulumData(10.0f, Zone(ChanceType.Success, Pendulum.ArcSize._5), Zone(ChanceType.HugeSuccess, Pendulum.ArcSize._2), Zone(ChanceType.Success, Pendulum.ArcSize._5)));
            PendulumZoneGroup group = pendulum.GetComponentsInChildren<PendulumZoneGroup>().Single();

            Assert.Null(group.GetZoneAt(9.95f, 0.0f));
            Assert.Equal(ChanceType.Success, group.GetZoneAt(9.95f, 0.1f).ChanceType);
            Assert.Null(group.GetZoneAt(9.85f, 0.1f));
            Assert.Equal(ChanceType.HugeSuccess, group.GetZoneAt(15.0f, 0.0f).ChanceType);
            Assert.Equal(ChanceType.Success, group.GetZoneAt(17.0f, 0.0f).ChanceType);
            Assert.Null(group.GetZoneAt(22.0f, 0.0f));
            Assert.Equal(ChanceType.Success, group.GetZoneAt(22.05f, 0.1f).ChanceType);
            Assert.Equal(ChanceType.HugeSuccess, group.GetBestChanceType());

            // A group laid past the end of the arc is held back inside it.
            pendulum.Init(null, PendulumData(69.0f, Zone(ChanceType.HugeFailure, Pendulum.ArcSize._15)));
            group = pendulum.GetComponentsInChildren<PendulumZoneGroup>().Single(a_group => a_group.GetZoneAt(55.0f, 0.0f) != null);
            Assert.Equal(ChanceType.HugeFailure, group.GetZoneAt(69.9f, 0.0f).ChanceType);
            Assert.Null(group.GetZoneAt(54.9f, 0.0f));
        }

        [Fact]
        public void TheBeamStopsOnTheZoneUnderItOrABetterOneAtItsEdge()
        {
            StartGame(Campaign, k_framesToMap);
            Pendulum pendulum = Object.FindObjectOfType<Pendulum>();
            Transform pivot = pendulum.transform.Find("Pivot");

            // The easy swing takes two seconds from one end of the arc to the other: a second in, the beam is near
            // the middle, at the same angle each time.
            float angle = 0.0f;
            ChanceType Stop(float a_offset, params PendulumZoneGroup.ZoneData[] a_zones)
            {
                pendulum.Init(null, PendulumData(a_offset, a_zones));
                pendulum.OnReady = pendulum.Swing;
                for (int i = 0; i < 120 && !pendulum.IsSwinging; i++)
                {
                    Step(1);
                }
                Step(60);
                pendulum.Stop();
                angle = (Mathf.DeltaAngle(0.0f, pivot.localEulerAngles.z) + 68.0f) / 68.0f * 70.0f;
                ChanceType result = pendulum.Evaluate();
                // As the game ends: the next swing starts from the left end again.
                pendulum.OnPlayFinish();
                return result;
            }

            Assert.Equal(ChanceType.HugeSuccess, Stop(0.0f, Zone(ChanceType.Failure, Pendulum.ArcSize._15), Zone(ChanceType.Failure, Pendulum.ArcSize._15), Zone(ChanceType.HugeSuccess, Pendulum.ArcSize._15)));
            Assert.InRange(angle, 30.0f, 40.0f);
            float middle = angle;
            Assert.Equal(ChanceType.HugeFailure, Stop(0.0f, Zone(ChanceType.HugeFailure, Pendulum.ArcSize._15), Zone(ChanceType.HugeFailure, Pendulum.ArcSize._15), Zone(ChanceType.HugeFailure, Pendulum.ArcSize._15)));
            Assert.Equal(middle, angle);
            // With no zone under the beam, the stop is a failure.
            Assert.Equal(ChanceType.Failure, Stop(0.0f, Zone(ChanceType.HugeSuccess, Pendulum.ArcSize._15)));

            // The beam's edge reaches 0.45 degrees past its middle: a zone that starts within that is hit, one
            // beyond it is not.
            Assert.Equal(ChanceType.Success, Stop(middle + 0.4f, Zone(ChanceType.Success, Pendulum.ArcSize._15)));
            Assert.Equal(ChanceType.Failure, Stop(middle + 0.5f, Zone(ChanceType.Success, Pendulum.ArcSize._15)));
            Assert.Equal(ChanceType.Success, Stop(middle - 15.4f, Zone(ChanceType.Success, Pendulum.ArcSize._15)));
            // Under the middle a worse zone gives way to a better one at the edge, a better one keeps the stop.
            Assert.Equal(ChanceType.HugeSuccess, Stop(middle - 15.2f, Zone(ChanceType.HugeFailure, Pendulum.ArcSize._15), Zone(ChanceType.HugeSuccess, Pendulum.ArcSize._15)));
            Assert.Equal(ChanceType.HugeSuccess, Stop(middle - 15.2f, Zone(ChanceType.HugeSuccess, Pendulum.ArcSize._15), Zone(ChanceType.HugeFailure, Pendulum.ArcSize._15)));
        }

        [Fact]
        public void TheWheelStopsOnASegmentAndANudgeMovesItOnByOne()
        {
            StartGame(Campaign, k_framesToMap);
            WheelOfFortune wheel = DeckManager.Instance.WheelSpinContainer.GetComponent<WheelOfFortune>();
            WheelSpinDifficulty difficulty = AssetManager.Instance.WheelSpinDifficulties.Assets.First();

            int Spin(int a_seed)
            {
                wheel.ResetWheel(6);
                Random.InitState(a_seed);
                wheel.StartSpin();
                Step(30);
                int stopped = -1;
                wheel.Brake(difficulty, a_index => stopped = a_index);
                Step(200);
                return stopped;
            }

            int first = Spin(3);
            Assert.InRange(first, 0, 5);
            Assert.Equal(first, wheel.SelectedIndex);
            float angle = Mathf.Repeat(wheel.transform.localEulerAngles.y, 360.0f);
            Assert.InRange(Mathf.Repeat(angle + 1.0f, 60.0f) - 1.0f, -0.01f, 0.01f);
            // The same seed stops the wheel on the same segment; the braking time's variance comes from it.
            Assert.Equal(first, Spin(3));
            Assert.True(Enumerable.Range(4, 8).Select(Spin).Distinct().Count() > 1);

            Spin(3);
            Assert.False(wheel.Nudge(1, null));
            wheel.NudgesLeft = 1;
            int nudged = -1;
            Assert.True(wheel.Nudge(1, a_index => nudged = a_index));
            Step(60);
            Assert.Equal((first + 1) % 6, nudged);
            Assert.Equal(0, wheel.NudgesLeft);
            Assert.False(wheel.Nudge(-1, null));
        }

        /// <summary>
        /// A new player's first run, on a_seed.
        /// </summary>
        private void NewRun(int a_seed)
        {
            if (Directory.Exists(m_dataPath))
            {
                Directory.Delete(m_dataPath, true);
            }
            Random.InitState(a_seed);
        }

        /// <summary>
        /// The encounter's outcome on the player: gold for a success (more for a huge one), a wound for a failure. The
        /// minigames' encounter is met with six gold: one from the level's beginning, five from the page met before it.
        /// </summary>
        private static void AssertOutcome(ChanceType a_outcome)
        {
            int gold = 6 + (a_outcome == ChanceType.HugeSuccess ? 10 : a_outcome == ChanceType.Success ? 5 : 0);
            Assert.Equal(gold, Player.Instance.Gold.Get());
            float wound = a_outcome == ChanceType.Failure || a_outcome == ChanceType.HugeFailure ? 1.0f : 0.0f;
            Assert.Equal(Player.Instance.MaxHealth.Get() - wound, Player.Instance.Health.Get());
        }

        private static void Press(InControl.InputControlType a_control)
        {
            InControl.InputManager.SetControl(a_control, 1.0f);
            Step(1);
            InControl.InputManager.SetControl(a_control, 0.0f);
            Step(1);
        }

        private static WheelOfFortune.SegmentData Segment(ChanceType a_chanceType, int a_count)
        {
            var segment = new WheelOfFortune.SegmentData();
            segment.ChanceTypeDescriptors.Add(new ChanceCardTask.ChanceTypeDescriptor { ChanceType = a_chanceType, Count = new NodeCanvas.Framework.BBParameter<int>(a_count) });
            return segment;
        }

        private static PendulumZoneGroup.ZoneData Zone(ChanceType a_chanceType, Pendulum.ArcSize a_size)
        {
            return new PendulumZoneGroup.ZoneData { ChanceType = a_chanceType, Size = a_size };
        }

        private static Pendulum.Data PendulumData(float a_offset, params PendulumZoneGroup.ZoneData[] a_zones)
        {
            var data = new Pendulum.Data();
            data.ZoneGroupData.Add(new PendulumZoneGroup.Data { Offset = a_offset, Zones = a_zones.ToList() });
            return data;
        }
    }
}
