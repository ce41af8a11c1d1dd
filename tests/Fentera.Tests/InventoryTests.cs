using System.Collections.Generic;
using System.IO;
using Fentera.Data;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// The inventory a run in progress opens on the dungeon map: equipment from the reserve equipped in its slot, the
    /// stats that the cards' equip events change, and the cards a slot refuses.
    /// </summary>
    public class InventoryTests : EngineTest
    {
        /// <summary>
        /// A run of the campaign's challenge on a one-level dungeon of two slots, standing on the first, the second
        /// holding an encounter that gives a blessing and a companion; a helm worn, a visor and a crown in the reserve,
        /// a blessing on and a companion.
        /// </summary>
        private void SaveRun()
        {
            StartGame(Campaign, 60);
            var layout = new MapLayoutData { OrderMethod = MapLayoutData.OrderMethodType.Serpentine, GridWidth = 2, GridHeight = 1, SlotData = new MapSlotData[2] };
            layout.SlotData[0] = new MapSlotData { AllowedCategories = 1, Entry = true };
            layout.SlotData[1] = new MapSlotData { AllowedCategories = 1, CardData = { RunCard("Encounter_TestInventory") } };
            ProfileManager.Instance.Profile.ChallengeData.Add(new ChallengeData { Id = "Challenge_First", TimesAttempted = 1 });
            ProfileManager.Instance.Profile.SaveData = new SaveData
            {
                ChallengeCardData = new CardData { Id = "Challenge_First", InstanceId = "run" },
                ChallengeSaveData = new ChallengeSaveData
                {
                    ChallengeSet = "ChallengeSet_Game",
                    DungeonData = new DungeonData { Levels = { new DungeonLevelData { MapLayoutData = layout } } },
                },
                PlayerData = new PlayerData { MaxHealth = 100f, Health = 100f, Food = 5, Gold = 10, Fame = 2 },
                MapData = new MapData { CurrentSlotIndex = 0, PreviousSlotIndex = 0 },
                ChallengeStatsData = new ChallengeStatsData(),
                LastCombatStatsData = new CombatStatsData(),
                InventoryCardData = { RunCard("Equipment_TestHelm") },
                ReserveCardData = { RunCard("Equipment_TestVisor"), RunCard("Equipment_TestCrown") },
                ModifierCardData = { RunCard("Modifier_TestVigour") },
                CompanionCardData = new CompanionCardData { Id = "Companion_TestHound", InstanceId = "Companion_TestHound-run" },
            };
            ProfileManager.Instance.SaveAsync();
        }

        private static CardData RunCard(string a_id)
        {
            return new CardData { Id = a_id, InstanceId = a_id + "-run" };
        }

        private static EquipmentCard Equipped(Equipment.EquipmentType a_type)
        {
            return Inventory.GetEquippedCard(Player.Instance.InventoryData, a_type);
        }

        private static List<string> Reserve()
        {
            return Player.Instance.InventoryData.Reserve.ConvertAll(a_card => a_card.CardData.Id);
        }

        private static T Make<T>(string a_id) where T : Card
        {
            return Card.Create(CardManager.Instance.GetCardById(a_id), DeckManager.Instance.OffscreenContainer, true) as T;
        }

        [Fact]
        public void TheInventoryEquipsAReservedHelmInPlaceOfTheOneWornAndTheRunIsForfeited()
        {
            SaveRun();
            string input = Path.Combine(DataFolder, "inventory.input");

            // Up to the visor equipped: the crown was refused, the helm went to the reserve, the visor's equip event
            // added its defence.
            List<string> states = StartGame(Campaign, 600, input);
            Assert.Equal(new[] { "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Map" }, states);
            Assert.IsType<UIInventoryState_Category>(UIInventory.Instance.ActiveState);
            Assert.Equal("Equipment_TestVisor", Equipped(Equipment.EquipmentType.Helm).CardData.Id);
            Assert.Equal(new[] { "Equipment_TestCrown", "Equipment_TestHelm" }, Reserve());
            Assert.Equal(2f, (float)Player.Instance.DefenceHelm.Get());
            Assert.Equal("Companion_TestHound", Player.Instance.CompanionCard.CardData.Id);

            // The whole run, from the same save: the helm put back on (the visor's defence taken off again), the
            // inventory closed; the encounter on the next slot gave the stamina blessing and took it back (banished, its
            // health taken off again) and gave the falcon in the hound's place; the pause screen's forfeit ends the run.
            states = StartGame(Campaign, 1800, input);
            Assert.Equal(new[] { "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Map", "GameState_Post" }, states);
            Assert.IsType<UIInventoryState_Closed>(UIInventory.Instance.ActiveState);
            Assert.Equal("Equipment_TestHelm", Equipped(Equipment.EquipmentType.Helm).CardData.Id);
            Assert.Equal(0f, (float)Player.Instance.DefenceHelm.Get());
            Assert.Equal("Companion_TestFalcon", Player.Instance.CompanionCard.CardData.Id);
            Assert.Equal(new[] { "Modifier_TestVigour" }, Player.Instance.ModifiersData.Blessings.ConvertAll(a_data => a_data.Card.CardData.Id));
            Assert.Contains(DeckManager.Instance.BanishDeck.Cards, a_card => a_card.CardData.Id == "Modifier_TestStamina");
            Assert.Equal(100f, (float)Player.Instance.MaxHealth.Get());
        }
    
        [Fact]
        public void StatModificationsOfEquippedCardsStackAndGoWithTheCardThatIsUnequipped()
        {
            SaveRun();
            StartGame(Campaign, 60);
            float maxHealth = (float)Player.Instance.MaxHealth.Get();
            float defenceHelm = (float)Player.Instance.DefenceHelm.Get();

            // Two modifiers on the same stat: each one's equip event adds its part.
            var vigour = Make<ModifierCard>("Modifier_TestVigour");
            var stamina = Make<ModifierCard>("Modifier_TestStamina");
            PlayerModifiers.Equip(vigour, null);
            PlayerModifiers.Equip(stamina, null);
            Step(60);
            Assert.Equal(maxHealth + 15f, (float)Player.Instance.MaxHealth.Get());

            // An equipment card on another stat leaves them be.
            var visor = Make<EquipmentCard>("Equipment_TestVisor");
            PlayerEquipment.Equip(visor, null, 0f);
            Step(60);
            Assert.Equal(defenceHelm + 2f, (float)Player.Instance.DefenceHelm.Get());
            Assert.Equal(maxHealth + 15f, (float)Player.Instance.MaxHealth.Get());

            // Unequipped, a card takes off its own part only, and only once.
            PlayerModifiers.Unequip(vigour, null, null);
            Step(60);
            Assert.Equal(maxHealth + 5f, (float)Player.Instance.MaxHealth.Get());
            PlayerEquipment.Unequip(visor, false, null, 0f);
            PlayerModifiers.Unequip(stamina, null, null);
            Step(60);
            Assert.Equal(maxHealth, (float)Player.Instance.MaxHealth.Get());
            Assert.Equal(defenceHelm, (float)Player.Instance.DefenceHelm.Get());
        }
    
        [Fact]
        public void AFullSlotIsEmptiedIntoTheReserveFirstAndACardTheSlotCannotTakeIsRefused()
        {
            SaveRun();
            StartGame(Campaign, 60);
            List<EquipmentCard> reserve = Player.Instance.InventoryData.Reserve;
            EquipmentCard visor = reserve.Find(a_card => a_card.CardData.Id == "Equipment_TestVisor");
            EquipmentCard crown = reserve.Find(a_card => a_card.CardData.Id == "Equipment_TestCrown");

            // The helm slot holds the helm: it comes off into the reserve before the visor goes on.
            bool? equipped = null;
            UIInventory.Instance.TryEquip(visor, a_equipped => equipped = a_equipped);
            Step(120);
            Assert.True(equipped);
            Assert.Equal("Equipment_TestVisor", Equipped(Equipment.EquipmentType.Helm).CardData.Id);
            Assert.Equal(new[] { "Equipment_TestCrown", "Equipment_TestHelm" }, Reserve());

            // The crown asks for more fame than the hero has: refused at once, nothing moves.
            equipped = null;
            UIInventory.Instance.TryEquip(crown, a_equipped => equipped = a_equipped);
            Assert.False(equipped);
            Step(60);
            Assert.Equal("Equipment_TestVisor", Equipped(Equipment.EquipmentType.Helm).CardData.Id);
            Assert.Equal(new[] { "Equipment_TestCrown", "Equipment_TestHelm" }, Reserve());

            // A category the inventory has no slot for.
            Assert.Throws<System.ArgumentOutOfRangeException>(() => UIInventory.Instance.GetEquipmentSlot(Equipment.EquipmentType.Gloves));
        }

        [Fact]
        public void AOneHandedWeaponIsDealtWhenTheLastShieldWasDiscarded()
        {
            SaveRun();
            StartGame(Campaign, 60);
            var buckler = Make<EquipmentCard>("Equipment_TestBuckler");
            PlayerEquipment.Equip(buckler, null, 0f);
            Step(60);
            PlayerEquipment.Unequip(buckler, DeckManager.Instance.GetDiscardDeck(buckler), false, null, 0f);
            Step(60);

            // The shield slot is empty and the last shield is in no reserve: the dagger goes on at once.
            var dagger = Make<EquipmentCard>("Equipment_TestDagger");
            CardContainer dealt = null;
            PlayerEquipment.Equip(dagger, (a_card, a_container) => dealt = a_container, 0f);
            Step(60);
            Assert.Same(DeckManager.Instance.InventoryContainer, dealt);
            Assert.Same(dagger, Equipped(Equipment.EquipmentType.Weapon));
        }
    }
}
