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
    /// each slot, saved with the challenge), the battle it starts, and the way out of the battle with its result. The
    /// profile is the one saved in Data/boss (the first two challenges completed; a two-handed sword and two helms
    /// owned), the presses the input script Data/boss.input.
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
        /// The run up to the battle entered, then the helper listening for the fight's end as it does once the
        /// battle's level has made its combat encounter. Returns the game states entered from there on.
        /// </summary>
        private List<string> EnterBattle()
        {
            CopyProfile();
            StartGame(Campaign, 1000, InputPath);
            var states = new List<string>();
            Game.Instance.OnGameStateEntered += a_state => states.Add(a_state.GetType().Name);
            BossBattleHelper.Instance.InitLevel(null);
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
            Assert.Equal(new[] { "GameState_Start", "GameState_Attract", "GameState_ChallengeMap" }, StartGame(Campaign, 860, InputPath));
            Assert.IsType<UIBossLoadoutState_Category>(UIBossLoadout.Instance.ActiveState);
            Assert.Equal(new[] { "Equipment_TestGreatsword", "Equipment_TestVisor" }, Ids(BossBattleHelper.Instance.Cards));

            // Started: the loadout is saved with the challenge and the attempt counted; the battle's level is loaded
            // beside the card table and made the active scene.
            CopyProfile();
            string log = Logged(() => Assert.Equal(new[] { "GameState_Start", "GameState_Attract", "GameState_ChallengeMap", "GameState_BossBattle_In" }, StartGame(Campaign, 1000, InputPath)));
            Assert.Contains("[Log] [CHALLENGEMAP] Activate Challenge Challenge_TestBoss", log);
            byte[] saved = File.ReadAllBytes(ProfileUtils.GetPlayerProfilePath(Game.Platform.None));
            ChallengeData challenge = ProfileUtils.LoadPlayerProfile(ProfileUtils.ReadProfileCollectionData(saved), 0).ChallengeData.Single(a_data => a_data.Id == "Challenge_TestBoss");
            Assert.Equal(1, challenge.TimesAttempted);
            Assert.Equal(new[] { "Equipment_TestGreatsword", "Equipment_TestVisor" }, challenge.PlayerDeckData.EquipmentCardData.Select(a_data => a_data.Id));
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
            helper.Weapon2H = helper.Helm = null;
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
        public void AWonBattleEndsInTheCreditsAndADeathGoesBackToTheChallengeMap()
        {
            // Won, with the good ending: out of the battle to the end credits, the ending kept in the profile and the
            // dealer gone from the table while they roll.
            List<string> states = EnterBattle();
            BossBattleHelper.Instance.SaveEnding(true);
            bool dealerInCredits = true;
            Game.Instance.OnGameStateEntered += a_state =>
            {
                if (a_state is GameState_EndCredits)
                {
                    dealerInCredits = Dealer.Instance.gameObject.activeSelf;
                }
            };
            string log = Logged(() =>
            {
                CombatEncounter.OnComplete(CombatEncounter.Instance);
                Step(900);
            });
            Assert.Equal(new[] { "GameState_BossBattle_Out", "GameState_EndCredits" }, states.Take(2));
            Assert.Contains("BossCombat:Challenge_TestBoss:Success", log);
            Assert.Equal(1, ProfileManager.Instance.Profile.KeyData.GetInt("BossBattle_GoodEnding"));
            Assert.False(dealerInCredits);

            // Killed: the wounds menu is shown over the player camera's fade (the camera the battle's level makes: a
            // disabled one here) and the game goes back to the challenge map, no token being due.
            states = EnterBattle();
            var cameraObject = new GameObject("PlayerCamera");
            cameraObject.AddComponent<Camera>();
            CameraFade fade = cameraObject.AddComponent<CameraFade>();
            Fentera.Cameras.PlayerCamera playerCamera = cameraObject.AddComponent<Fentera.Cameras.PlayerCamera>();
            typeof(Fentera.Cameras.PlayerCamera).GetField("m_cameraFade", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(playerCamera, fade);
            playerCamera.enabled = false;
            Player.Instance.Health.Init(0f);
            Menu woundsMenu = Game.Instance.transform.Find("UI/BossDeathWoundsMenu").GetComponent<Menu>();
            bool woundsShown = false;
            log = Logged(() =>
            {
                CombatEncounter.OnFailed(CombatEncounter.Instance);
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
