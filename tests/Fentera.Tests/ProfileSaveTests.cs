/*
 * Checks that saved data survives serialization through DataUtils. One test builds a profile that
 * touches nested objects, subclass-typed members, dictionaries, lists and key data, and stores it
 * as bytes inside a slot. It writes the collection to a temporary file and reads it back, then
 * compares both levels byte for byte and spot-checks the concrete types. The other test
 * round-trips a default instance of every constructible class in the data namespace.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Fentera.Data;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// Saved data written to a file and read back through DataUtils and the precompiled DorvaLor model.
    /// </summary>
    public class ProfileSaveTests : EngineTest
    {
        /// <summary>
        /// The tests check equality by comparing two outputs of this method, since equal bytes mean
        /// every serialized value came back.
        /// </summary>
        private static byte[] Write(object a_data)
        {
            var stream = new MemoryStream();
            DataUtils.Serialize(stream, a_data);
            return stream.ToArray();
        }

        private static CardData Trial(string a_id)
        {
            var outcome = new TrialOutcomeData { Id = a_id + "-won", BlackboardData = new BlackboardData { Json = "{\"won\":1}" } };
            // An adventure card is returned as plain card data, so reading back the subclass shows
            // that the concrete type is kept.
            return new AdventureCardData
            {
                Id = a_id,
                TrialData = new TrialData { SuccessOutcomeData = outcome, FailureOutcomeData = new TrialOutcomeData { Id = a_id + "-lost" } },
                AdventureData = new AdventureData { LevelIndex = 2, MapLayoutSets = { "crypt" } },
            };
        }

        private static ProfileData FilledProfile()
        {
            // The two slot entries match the grid size of 2 by 1.
            var layout = new MapLayoutData { OrderMethod = MapLayoutData.OrderMethodType.Serpentine, GridWidth = 2, GridHeight = 1, SlotData = new MapSlotData[2] };
            layout.SlotData[0] = new MapSlotData { AllowedCategories = 3, Entry = true };
            layout.SlotData[1] = new MapSlotData { AllowedCategories = 1 };
            // A subclass card inside a card list, carrying a subclass sort method, tests
            // polymorphism at two levels of nesting.
            layout.SlotData[1].CardData.Add(new EncounterCardData { Id = "wolf", Revealed = true, ActivationCount = 2, SortMethodData = new CardSortMethodEvenlyDistributeData { GroupId = "beasts", Random = true } });
            layout.SlotData[1].SpiceData.Add(new SpiceData { Id = "salt", LocalRotW = 1f });

            var combat = new CombatStatsData { PlayerTotalDamage = 12.5f, PlayerRiposte = { 1, 2 } };
            // The dictionary of lists is read back and compared with a new list holding 3.
            combat.ItemKillTally["axe"] = new List<int> { 3 };

            // The same layout object is placed both in the size data's used layouts and in the
            // first level, and each reference is read separately below.
            var save = new SaveData
            {
                ChallengeCardData = Trial("road"),
                CompanionCardData = new CompanionCardData { Id = "hound", DisabledSteps = 1, StatsData = new CompanionStatsData() },
                PlayerData = new PlayerData { Health = 7.5f, Gold = 40, Fame = 3 },
                ChallengeSaveData = new ChallengeSaveData
                {
                    Version = 4,
                    Timer = 90f,
                    ChallengeSet = "campaign",
                    CampfireCardData = new CardData { Id = "campfire", Pinned = true },
                    DungeonData = new DungeonData
                    {
                        LevelIndex = 1,
                        SizeData = new DungeonSizeFitData { ComboIndex = 1, SizeIndex = 2, UsedMapLayoutData = { layout } },
                        Levels = { new DungeonLevelData { MapLayoutData = layout, ExitCardId = "stairs" } },
                    },
                },
                ChallengeStatsData = new ChallengeStatsData { CombatStatsData = { combat } },
                LastCombatStatsData = combat,
                MapData = new MapData { CurrentSlotIndex = 1, AnecdotePlayed = true },
            };
            save.ChallengeSaveData.ObjectiveChannelData.Add(new ObjectiveChannelData { Index = 1, ObjectiveData = { new ObjectiveData { State = 2 } } });
            save.DeckData.EncounterDeck.Add(new TrialCardData { Id = "bridge", TrialData = new TrialData() });
            save.InventoryCardData.Add(new CardData { Id = "sword", KeyData = new KeyData { Ints = { ["sharp"] = 2 } } });
            save.EncounterBlackboardData["wolf"] = new BlackboardData { Json = "{}" };
            save.AnalyticsData.EncounterIds.Add("wolf");
            save.ChallengeEquipmentData.Add(new EquipmentData { Id = "sword", Count = 1 });

            // The creation date is marked as UTC so that the Kind check after reading shows the
            // kind is kept.
            var profile = new ProfileData { CreationDataVersion = 3, CreationDateUTC = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc), SaveData = save };
            var challenge = new ChallengeData { Id = "road", TimesAttempted = 2 };
            challenge.PlayerDeckData.EncounterCardData.Add(new CardData { Id = "wolf" });
            profile.ChallengeData.Add(challenge);
            profile.LastChallengeResult = new ChallengeResultData { ChallengeId = "road", SilverToken = true };
            profile.TokenOwners.Add("road");
            profile.ShardTypeData["fire"] = new List<string> { "ember" };
            profile.EncounterHistory["wolf"] = 4;
            var score = new ScoreData { ChallengeCard = "road" };
            score.Scores[1] = new List<ScoreItemData> { new ScoreItemData { CardId = "wolf", Score = 10 } };
            profile.TopScores.Add(score);
            profile.DeckCardSetData = new CardSetData { CardData = { new CompanionCardData { Id = "hound" } } };
            profile.CustomisationData = new CustomisationData { Gender = 1, GenderSet = true };
            profile.KeyData.SetString("title", "Knight");
            return profile;
        }

        [Fact]
        public void ProfileCollectionSavedToAFileReadsBackWithEveryValue()
        {
            ProfileData profile = FilledProfile();
            var collection = new ProfileCollectionData();
            // The slot holds the profile already serialized to bytes, so reading the profile back
            // needs its own Deserialize call.
            collection.Slots.Add(new SlotData { SlotIndex = 0, SlotName = "Knight", ProfileData = Write(profile), Mods = { new ModData { Name = "tweaks" } }, UsesMods = true });
            collection.Slots.Add(new SlotData { SlotIndex = 1 });
            collection.GlobalKeyData.SetInt("runs", 5);
            collection.ActivatedFreeAddons.Add("bonus");

            // A GUID in the name gives each run its own temporary file.
            string path = Path.Combine(Path.GetTempPath(), "fentera-profile-" + Guid.NewGuid() + ".dat");
            using (FileStream file = File.Create(path))
            {
                DataUtils.Serialize(file, collection);
            }
            ProfileCollectionData read;
            using (FileStream file = File.OpenRead(path))
            {
                read = DataUtils.Deserialize<ProfileCollectionData>(file);
            }
            // The file is removed before any assertion runs, so a failing check does not leave it
            // behind.
            File.Delete(path);

            // Equal bytes from writing the original and the copy cover every value in the
            // collection at once.
            Assert.Equal(Write(collection), Write(read));
            Assert.Equal(2, read.Slots.Count);
            Assert.Equal("tweaks", read.Slots[0].Mods[0].Name);
            Assert.Equal(5, read.GlobalKeyData.GetInt("runs"));

            ProfileData readProfile = DataUtils.Deserialize<ProfileData>(new MemoryStream(read.Slots[0].ProfileData));
            Assert.Equal(Write(profile), Write(readProfile));
            SaveData save = readProfile.SaveData;
            // Assert.IsType both checks the runtime type and returns the value cast to it for the
            // checks that follow.
            var road = Assert.IsType<AdventureCardData>(save.ChallengeCardData);
            Assert.Equal("{\"won\":1}", road.TrialData.SuccessOutcomeData.BlackboardData.Json);
            Assert.Equal(2, road.AdventureData.LevelIndex);
            Assert.IsType<TrialCardData>(save.DeckData.EncounterDeck[0]);
            var size = Assert.IsType<DungeonSizeFitData>(save.ChallengeSaveData.DungeonData.SizeData);
            MapSlotData slot = size.UsedMapLayoutData[0].SlotData[1];
            var wolf = Assert.IsType<EncounterCardData>(slot.CardData[0]);
            Assert.True(wolf.Revealed);
            Assert.Equal("beasts", Assert.IsType<CardSortMethodEvenlyDistributeData>(wolf.SortMethodData).GroupId);
            Assert.Equal(MapLayoutData.OrderMethodType.Serpentine, save.ChallengeSaveData.DungeonData.Levels[0].MapLayoutData.OrderMethod);
            Assert.Equal(new List<int> { 3 }, save.LastCombatStatsData.ItemKillTally["axe"]);
            Assert.Equal(10, readProfile.TopScores[0].Scores[1][0].Score);
            Assert.Equal(DateTimeKind.Utc, readProfile.CreationDateUTC.Kind);
            Assert.Equal("Knight", readProfile.KeyData.GetString("title"));
        }

        [Fact]
        public void EveryKnownDataTypeRoundTripsOnItsOwn()
        {
            foreach (Type type in typeof(ProfileData).Assembly.GetTypes())
            {
                // Only classes directly in Fentera.Data that are concrete and have a public
                // parameterless constructor are tried; structs, enums, interfaces and abstract
                // bases are skipped.
                if (type.Namespace != "Fentera.Data" || !type.IsClass || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
                {
                    continue;
                }
                object data = Activator.CreateInstance(type);
                // Deserialize is generic, so it is closed over the runtime type through reflection
                // and invoked as a static method on a fresh stream.
                object read = typeof(DataUtils).GetMethod("Deserialize").MakeGenericMethod(type).Invoke(null, new object[] { new MemoryStream(Write(data)) });
                Assert.IsType(type, read);
                // Even an instance left at its default values must produce identical bytes after
                // the round trip.
                Assert.Equal(Write(data), Write(read));
            }
        }
    }
}
