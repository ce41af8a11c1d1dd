using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fentera.Data;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// The boss battle, a challenge of its own on the challenge map: its loadout (a card of the owned equipment for
    /// each slot, saved with the challenge), the battle it starts, the boss beaten there, and the way out of the battle
    /// with its result. The profile is the one saved in Data/boss (the first two challenges completed; a two-handed
    /// sword, an armour, an artifact and two helms owned), the presses the input script Data/boss.input.
    /// </summary>
    public class BossBattleTests : EngineTest
    {
        private static string InputPath
        {
            get { return Path.Combine(DataFolder, "boss.input"); }
        }

        /// <summary>
        /// The saved profile, copied into this test's data folder (again before each start, so each starts on it).
        /// </summary>
        private void CopyProfile()
        {
            string from = Path.Combine(DataFolder, "boss");
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(m_dataPath, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }

        /// <summary>
        /// The run up to a_frames into the fight in the battle's level (GameState_Level_Play). Returns the game states
        /// entered from there on.
        /// </summary>
        private List<string> EnterBattle(int a_frames)
        {
            CopyProfile();
            StartGame(Campaign, a_frames, InputPath);
            Assert.IsType<GameState_Level_Play>(Game.Instance.ActiveGameState);
            var states = new List<string>();
            Game.Instance.OnGameStateEntered += a_state => states.Add(a_state.GetType().Name);
            return states;
        }

        private static EquipmentCard Make(string a_id)
        {
            return Card.Create(CardManager.Instance.GetCardById(a_id), DeckManager.Instance.OffscreenContainer, true) as EquipmentCard;
        }

        private static IEnumerable<string> Ids(IEnumerable<Card> a_cards)
        {
            return a_cards.Select(a_card => a_card.CardData.Id);
        }

        [Fact]
        public void TheBossLoadoutIsSetAndTheBattleEntered()
        {
            CopyProfile();

            // The visor taken for the helm slot; back from the slot a second time without choosing, it stays.
            Assert.Equal(new[] { "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Attract", "GameState_ChallengeMap" }, StartGame(Campaign, 860, InputPath));
            Assert.IsType<UIBossLoadoutState_Category>(UIBossLoadout.Instance.ActiveState);
            Assert.Equal(new[] { "Equipment_TestGreatsword", "Equipment_ArmorDisguise", "Equipment_TestVisor", "Equipment_TestTrinket" }, Ids(BossBattleHelper.Instance.Cards));

            // Started: the loadout is saved with the challenge and the attempt counted; the battle's level is loaded
            // beside the card table and made the active scene.
            CopyProfile();
            string log = Logged(() => Assert.Equal(new[] { "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Attract", "GameState_ChallengeMap", "GameState_BossBattle_In" }, StartGame(Campaign, 1100, InputPath)));
            Assert.Contains("[Log] [CHALLENGEMAP] Activate Challenge Challenge_TestBoss", log);
            byte[] saved = File.ReadAllBytes(ProfileUtils.GetPlayerProfilePath(Game.Platform.None));
            ChallengeData challenge = ProfileUtils.LoadPlayerProfile(ProfileUtils.ReadProfileCollectionData(saved), 0).ChallengeData.Single(a_data => a_data.Id == "Challenge_TestBoss");
            Assert.Equal(1, challenge.TimesAttempted);
            Assert.Equal(new[] { "Equipment_TestGreatsword", "Equipment_ArmorDisguise", "Equipment_TestVisor", "Equipment_TestTrinket" }, challenge.PlayerDeckData.EquipmentCardData.Select(a_data => a_data.Id));
            Assert.Equal("Boss_TestArena", LevelManager.Instance.LastLoadedSceneName);
            Assert.Equal("Boss_TestArena", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.NotNull(BossBattleManager.Instance);
        }

        [Fact]
        public void TheLoadoutKeepsTheSavedChoiceFallsBackToTheFirstCardOfEachKindAndRefusesAWeaponOfNoHandedness()
        {
            // The loadout is open on the boss challenge.
            CopyProfile();
            StartGame(Campaign, 560, InputPath);
            BossBattleHelper helper = BossBattleHelper.Instance;
            Challenge challenge = Challenge.Instance;
            EquipmentCard sword = Make("Equipment_TestSword");
            EquipmentCard greatsword = Make("Equipment_TestGreatsword");
            EquipmentCard helm = Make("Equipment_TestHelm");
            EquipmentCard visor = Make("Equipment_TestVisor");

            // The saved visor is found again; the two-handed slot falls back to the first two-handed weapon (the sword
            // has no handedness), the slots without a card of their kind stay empty; the slots are saved in their order.
            helper.Weapon2H = helper.Helm = helper.Armour = helper.Artifact = null;
            challenge.PlayerDeckData.EquipmentCardData = new List<CardData> { new CardData { Id = "Equipment_TestVisor" } };
            helper.LoadCards(challenge, new List<Card> { sword, helm, greatsword, visor });
            Assert.Same(visor, helper.Helm);
            Assert.Same(greatsword, helper.Weapon2H);
            Assert.Null(helper.Weapon1H);
            Assert.Null(helper.Shield);
            Assert.Equal(new[] { "Equipment_TestGreatsword", "Equipment_TestVisor" }, challenge.PlayerDeckData.EquipmentCardData.Select(a_data => a_data.Id));

            // A card takes its kind's slot and is saved; a weapon of no handedness has no slot: refused, nothing saved,
            // and the loadout screen has no slot to deal it to.
            Assert.True(helper.EquipCard(challenge, helm));
            Assert.Same(helm, helper.Helm);
            Assert.Equal(new[] { "Equipment_TestGreatsword", "Equipment_TestHelm" }, challenge.PlayerDeckData.EquipmentCardData.Select(a_data => a_data.Id));
            Assert.False(helper.EquipCard(challenge, sword));
            Assert.Equal(new[] { "Equipment_TestGreatsword", "Equipment_TestHelm" }, challenge.PlayerDeckData.EquipmentCardData.Select(a_data => a_data.Id));
            Assert.Equal("2HWeaponSlot", UIBossLoadout.Instance.GetEquipmentSlot(greatsword).name);
            Assert.Throws<System.ArgumentOutOfRangeException>(() => UIBossLoadout.Instance.GetEquipmentSlot(sword));
        }

        [Fact]
        public void TheBossIsBeatenWithTheAttackButtonAndTheBattleIsLeftForTheCredits()
        {
            CopyProfile();
            List<string> states = null;
            List<(string Name, int Frame, float Amount, bool Kill)> hits = null;
            string log = Logged(() => hits = Hits(() => states = StartGame(Campaign, 1700, InputPath)));

            // From the loadout into the battle's level, the fight, out of it to the credits and back to the map.
            Assert.Equal(new[] { "GameState_BossBattle_In", "GameState_Level_Play", "GameState_BossBattle_Out", "GameState_EndCredits", "GameState_ChallengeMap" },
                states.SkipWhile(a_state => a_state != "GameState_BossBattle_In"));

            // The attack pressed during the caravan's intro strikes nothing (the boss is not there yet); three attacks
            // in the fight strike the boss for the greatsword's point each, the third beats it.
            Assert.Equal(new[] { "Boss", "Boss", "Boss" }, hits.Select(a_hit => a_hit.Name));
            Assert.Equal(new[] { 1f, 1f, 1f }, hits.Select(a_hit => a_hit.Amount));
            Assert.Equal(new[] { false, false, true }, hits.Select(a_hit => a_hit.Kill));
            Assert.DoesNotContain(hits, a_hit => a_hit.Frame < k_startScreenFrames + 1300);

            // Won: the analytics name the challenge, the hero keeps their health, the battle's level is gone, and
            // with no good ending saved the dealer stays at the table.
            Assert.Contains("GameAnalytics design event: BossCombat:Challenge_TestBoss:Success", log);
            Assert.DoesNotContain("Exception", log);
            Assert.True(Player.Instance.Health.Get() > 0f);
            Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Boss_TestArena").IsValid());
            Assert.Null(CombatEncounter.Instance);
            Assert.True(Dealer.Instance.gameObject.activeSelf);
            Assert.Equal(0, ProfileManager.Instance.Profile.KeyData.GetInt("BossBattle_GoodEnding"));
        }

        [Fact]
        public void AGoodEndingIsKeptAndHidesTheDealerAndADeathGoesBackToTheChallengeMap()
        {
            // Won with the good ending (saved by the level's own script, which the arena has not: here, before the
            // boss's last point is struck): out of the battle to the end credits, the ending kept in the profile and
            // the dealer gone from the table while they roll.
            List<string> states = EnterBattle(1459);
            BossBattleHelper.Instance.SaveEnding(true);
            bool dealerInCredits = true;
            Game.Instance.OnGameStateEntered += a_state =>
            {
                if (a_state is GameState_EndCredits)
                {
                    dealerInCredits = Dealer.Instance.gameObject.activeSelf;
                }
            };
            InControl.InputManager.SetControl(InControl.InputControlType.Action3, 1f);
            Step(1);
            InControl.InputManager.SetControl(InControl.InputControlType.Action3, 0f);
            Step(400);
            Assert.Equal(new[] { "GameState_BossBattle_Out", "GameState_EndCredits", "GameState_ChallengeMap" }, states.Take(4));
            Assert.Equal(1, ProfileManager.Instance.Profile.KeyData.GetInt("BossBattle_GoodEnding"));
            Assert.False(dealerInCredits);

            // Killed in the fight: the wounds menu is shown and the game goes back to the challenge map, no token being
            // due; the good ending is for this run only.
            states = EnterBattle(1200);
            Menu woundsMenu = Game.Instance.transform.Find("UI/BossDeathWoundsMenu").GetComponent<Menu>();
            bool woundsShown = false;
            string log = Logged(() =>
            {
                Player.Instance.Health.Init(0f);
                PlayerController.Instance.GetComponent<Destroyable>().ForceKill(null);
                Step(60);
                woundsShown = MenuManager.Instance.StackContains(woundsMenu);
                Step(1140);
            });
            Assert.Equal(new[] { "GameState_BossBattle_Out", "GameState_ChallengeMap" }, states);
            Assert.Contains("BossCombat:Challenge_TestBoss:Failure", log);
            Assert.True(woundsShown);
            Assert.False(MenuManager.Instance.StackContains(woundsMenu));
            Assert.Equal(0, ProfileManager.Instance.Profile.KeyData.GetInt("BossBattle_GoodEnding"));
        }
    }
}
