using System.Collections.Generic;
using Fentera.Data;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// A profile that holds a run in progress starts into the dungeon map through ProfileManager.LoadProgress.
    /// </summary>
    public class SavedRunTests : EngineTest
    {
        [Fact]
        public void ASavedRunStartsIntoTheMapWithItsValuesBack()
        {
            // A run of the campaign's challenge on a one-level dungeon of two slots, standing on the second.
            StartGame(Campaign, 60);
            var layout = new MapLayoutData { OrderMethod = MapLayoutData.OrderMethodType.Serpentine, GridWidth = 2, GridHeight = 1, SlotData = new MapSlotData[2] };
            layout.SlotData[0] = new MapSlotData { AllowedCategories = 1, Entry = true };
            layout.SlotData[1] = new MapSlotData { AllowedCategories = 1 };
            ProfileManager.Instance.Profile.ChallengeData.Add(new ChallengeData { Id = "Challenge_First", TimesAttempted = 1 });
            ProfileManager.Instance.Profile.SaveData = new SaveData
            {
                ChallengeCardData = new CardData { Id = "Challenge_First", InstanceId = "run" },
                ChallengeSaveData = new ChallengeSaveData
                {
                    ChallengeSet = "ChallengeSet_Game",
                    DungeonData = new DungeonData { Levels = { new DungeonLevelData { MapLayoutData = layout } } },
                },
                PlayerData = new PlayerData { MaxHealth = 100f, Health = 55f, Food = 12, Gold = 40 },
                MapData = new MapData { CurrentSlotIndex = 1, PreviousSlotIndex = 0, DungeonMoveCounter = 3 },
                ChallengeStatsData = new ChallengeStatsData(),
                LastCombatStatsData = new CombatStatsData(),
            };
            ProfileManager.Instance.SaveAsync();

            // Twice: the map saves the run again through SaveProgress when it takes focus, and that save starts the
            // second time.
            for (int run = 0; run < 2; run++)
            {
                List<string> states = StartGame(Campaign, 60);

                Assert.Equal(new[] { "GameState_StartScreen", "GameState_Profile", "GameState_Start", "GameState_Map" }, states);
                Assert.Equal(40, Player.Instance.Gold.Get());
                Assert.Equal(55f, Player.Instance.Health.Get());
                Assert.Equal(12, Player.Instance.Food.Get());
                Assert.Equal(new Vector2(1f, 0f), Map.Instance.PlayerCounter.CurrentSlot.GridPosition);
                Assert.Equal(3, Map.Instance.PlayerCounter.DungeonMoveCounter);
                Assert.Equal(1, ProfileManager.Instance.Profile.SaveData.MapData.CurrentSlotIndex);
            }
        }
    }
}
