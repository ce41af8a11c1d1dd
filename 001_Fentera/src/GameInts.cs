/*
 * Gives integer versions of the game's numbers, returning 0 when a singleton is missing.
 * Fractional health and defence are rounded up with CeilToInt, so a player with 0.2 health reads
 * as 1, not 0. The eating and starving amounts use RoundToInt instead. EncounterHistory,
 * DungeonEncounterHistory and PlayerDiceCount have setters with no null guard. The companion
 * health values use a private property that yields null rather than throwing, so they fall back to
 * 0.
 */
using UnityEngine;

public class GameInts : MonoBehaviour
{
	public int PlayerHealth
	{
		get
		{
			// Rounds up, so 2.1 becomes 3. Only an exact 0 reads as zero health.
			return Player.Instance == null ? 0 : Mathf.CeilToInt (Player.Instance.Health.Get());
		}
	}
	
	public int PlayerMaxHealth
	{
		get
		{
			return Player.Instance == null ? 0 : Mathf.CeilToInt ((float)Player.Instance.MaxHealth.Get());
		}
	}
	
	public int PlayerMaxHealthOffset
	{
		get
		{
			return Player.Instance == null ? 0 : Mathf.CeilToInt (Player.Instance.MaxHealth.GetOffset());
		}
	}
	
	public int PlayerFood
	{
		get
		{
			return Player.Instance == null ? 0 : Player.Instance.Food.Get();
		}
	}
	
	public int PlayerGold
	{
		get
		{
			return Player.Instance == null ? 0 : Player.Instance.Gold.Get();
		}
	}
	
	public int PlayerFame
	{
		get
		{
			return Player.Instance == null ? 0 : Player.Instance.Fame.Get();
		}
	}
	
	public int PlayerDefenceArmour
	{
		get
		{
			return Player.Instance == null ? 0 : Mathf.CeilToInt ((float)Player.Instance.DefenceArmour.Get());
		}
	}
	
	public int PlayerDefenceHelm
	{
		get
		{
			return Player.Instance == null ? 0 : Mathf.CeilToInt ((float)Player.Instance.DefenceHelm.Get());
		}
	}
	
	public int PlayerDefenceShield
	{
		get
		{
			return Player.Instance == null ? 0 : Mathf.CeilToInt ((float)Player.Instance.DefenceShield.Get());
		}
	}
	
	public int PlayerDefenceRings
	{
		get
		{
			return Player.Instance == null ? 0 : Mathf.CeilToInt ((float)Player.Instance.DefenceRings.Get());
		}
	}
	
	public int PlayerDefenceTotal
	{
		get
		{
			return Player.Instance == null ? 0 : Mathf.CeilToInt ((float)Player.Instance.DefenceTotal.Get());
		}
	}
	
	public int PlayerBlessingCount
	{
		get
		{
			return Player.Instance == null ? 0 : Player.Instance.ModifiersData.Blessings.Count;
		}
	}
	
	public int PlayerCurseCount
	{
		get
		{
			return Player.Instance == null ? 0 : Player.Instance.ModifiersData.Curses.Count;
		}
	}
	
	public int PlayerRingCount
	{
		get
		{
			return Player.Instance == null ? 0 : Player.Instance.InventoryData.Rings.Count;
		}
	}
	
	public int DungeonLevel
	{
		get
		{
			return Challenge.Instance == null ? 0 : Challenge.Instance.Dungeon.LevelIndex;
		}
	}
	
	public int EncounterActivationCount
	{
		get
		{
			// Only Encounter.Instance is checked before EncounterCard is read.
			return Encounter.Instance == null ? 0 : Encounter.Instance.EncounterCard.ActivationCount;
		}
	}
	
	public int EncounterHistory
	{
		get
		{
			return Encounter.Instance == null ? 0 : Encounter.Instance.HistoryCount;
		}
		
		set
		{
			// Requires Encounter.Instance to be set. The getter's fallback to 0 does not apply to
			// writes.
			Encounter.Instance.HistoryCount = value;
		}
	}

	public int DungeonEncounterHistory
	{
		get
		{
			return Encounter.Instance == null ? 0 : Encounter.Instance.DungeonHistoryCount;
		}

		set
		{
			Encounter.Instance.DungeonHistoryCount = value;
		}
	}

	public int LevelEncounterHistory
	{
		get
		{
			return Encounter.Instance == null ? 0 : Encounter.Instance.LevelHistoryCount;
		}
	}
	
	public int CurrentDiceCount
	{
		get
		{
			// The number of active dice in the running roll, or 0 when no roll is in progress.
			return DiceRollTask.RunningTask == null ? 0 : DiceRollTask.RunningTask.Roller.ActiveDice.Count;
		}
	}
	
	public int PlayerDiceCount
	{
		get
		{
			return Player.Instance == null ? 0 : Player.Instance.DiceCount;
		}
		
		set
		{
			// Requires Player.Instance to be set, unlike the getter.
			Player.Instance.DiceCount = value;
		}
	}
	
	public int PlayerDungeonMoveCount
	{
		get
		{
			return Map.Instance == null || Map.Instance.PlayerCounter == null ? 0 : Map.Instance.PlayerCounter.DungeonMoveCounter;
		}
	}
	
	public int EmptyMapSlotCount
	{
		get
		{
			return Map.Instance == null || Map.Instance.MapLayout == null ? 0 : Map.Instance.MapLayout.EmptySlotCount;
		}
	}
	
	public int ChallengeObjectiveCounterIndex
	{
		get
		{
			// Always returns 0, whatever the game state.
			return 0;
		}
	}
	
	public int HealthFromEating
	{
		get
		{
			// Mathf.RoundToInt sends .5 to the even neighbour, so 2.5 gives 2 and 3.5 gives 4.
			return Challenge.Instance == null ? 0 : Mathf.RoundToInt(Challenge.Instance.HealthFromEating);
		}
	}
	
	public int HealthFromStarving
	{
		get
		{
			return Challenge.Instance == null ? 0 : Mathf.RoundToInt(Challenge.Instance.HealthFromStarving);
		}
	}

	public int ChallengesCompleted
	{
		get
		{
			// Reads the profile through ProfileManager.Instance with no null check and counts
			// completed challenges from its challenge data.
			return Challenge.GetCompletedCount(ProfileManager.Instance.Profile.ChallengeData);
		}
	}

	public int RemainingDiceRolls
	{
		get
		{
			var task = DiceRollTask.RunningTask;
			if (task == null)
			{
				return 0;
			}

			// Reports the running task's RollCount, or 0 without a running roll.
			return task.RollCount;
		}
	}

	/// <summary>
	/// Follows the same player, companion card, stats chain as GameFloats.GetCompanionStats, but
	/// returns null at the first missing link instead of throwing.
	/// </summary>
	CompanionStats CompanionStats
	{
		get
		{
			var player = Player.Instance;
			if (player == null)
			{
				return null;
			}

			var card = player.CompanionCard;
			if (card == null)
			{
				return null;
			}

			var stats = card.Stats;
			if (stats == null)
			{
				return null;
			}
			return stats;
		}

	}

	public int PersistentCompanionHealth
	{
		get
		{
			var stats = CompanionStats;
			// A null stats chain reads as 0. Otherwise health is rounded up like the player's.
			return stats != null ? Mathf.CeilToInt(stats.Health.Get()) : 0;
		}
	}

	public int PersistentCompanionMaxHealth
	{
		get
		{
			var stats = CompanionStats;
			return stats != null ? Mathf.CeilToInt((float)stats.MaxHealth.Get()) : 0;
		}
	}
}
