/*
 * Reports player, challenge and encounter numbers as floats, returning 0 whenever the singleton
 * involved is missing. The three multiplier properties can also be set, and their setters do
 * nothing when there is no player. The companion health properties behave differently: they go
 * through GetCompanionStats, which throws instead of returning 0. GameInts mirrors most of these
 * values as rounded integers.
 */
using UnityEngine;

public class GameFloats : MonoBehaviour
{
	public float PlayerHealth
	{
		get
		{
			return Player.Instance == null ? 0 : Player.Instance.Health.Get();
		}
	}
	
	public float PlayerMaxHealth
	{
		get
		{
			// The explicit float cast is used wherever a stat's Get result is converted, here and
			// for the defence values below.
			return Player.Instance == null ? 0 : (float)Player.Instance.MaxHealth.Get();
		}
	}
	
	public float PlayerMaxHealthOffset
	{
		get
		{
			// Reports the offset applied to max health rather than the max health itself.
			return Player.Instance == null ? 0 : Player.Instance.MaxHealth.GetOffset();
		}
	}
	
	public float PlayerFood
	{
		get
		{
			return Player.Instance == null ? 0 : Player.Instance.Food.Get();
		}
	}
	
	public float PlayerGold
	{
		get
		{
			return Player.Instance == null ? 0 : Player.Instance.Gold.Get();
		}
	}
	
	public float PlayerFame
	{
		get
		{
			return Player.Instance == null ? 0 : Player.Instance.Fame.Get();
		}
	}
	
	public float PlayerDefenceArmour
	{
		get
		{
			return Player.Instance == null ? 0 : (float)Player.Instance.DefenceArmour.Get();
		}
	}
	
	public float PlayerDefenceHelm
	{
		get
		{
			return Player.Instance == null ? 0 : (float)Player.Instance.DefenceHelm.Get();
		}
	}
	
	public float PlayerDefenceShield
	{
		get
		{
			return Player.Instance == null ? 0 : (float)Player.Instance.DefenceShield.Get();
		}
	}
	
	public float PlayerDefenceRings
	{
		get
		{
			return Player.Instance == null ? 0 : (float)Player.Instance.DefenceRings.Get();
		}
	}
	
	public float PlayerDefenceTotal
	{
		get
		{
			return Player.Instance == null ? 0 : (float)Player.Instance.DefenceTotal.Get();
		}
	}
	
	public float PlayerBlessingCount
	{
		get
		{
			// Counts are returned as floats so they can share this float interface.
			return Player.Instance == null ? 0 : Player.Instance.ModifiersData.Blessings.Count;
		}
	}
	
	public float PlayerCurseCount
	{
		get
		{
			return Player.Instance == null ? 0 : Player.Instance.ModifiersData.Curses.Count;
		}
	}
	
	public float PlayerRingCount
	{
		get
		{
			return Player.Instance == null ? 0 : Player.Instance.InventoryData.Rings.Count;
		}
	}
	
	public float DungeonLevel
	{
		get
		{
			// Only Challenge.Instance is checked, and its Dungeon is read directly.
			return Challenge.Instance == null ? 0 : Challenge.Instance.Dungeon.LevelIndex;
		}
	}
	
	public float EncounterHistory
	{
		get
		{
			return Encounter.Instance == null ? 0 : Encounter.Instance.HistoryCount;
		}
	}

	public float DungeonEncounterHistory
	{
		get
		{
			return Encounter.Instance == null ? 0 : Encounter.Instance.DungeonHistoryCount;
		}
	}

	public float LevelEncounterHistory
	{
		get
		{
			return Encounter.Instance == null ? 0 : Encounter.Instance.LevelHistoryCount;
		}
	}
	
	public float PlayerDiceCount
	{
		get
		{
			return Player.Instance == null ? 0 : Player.Instance.DiceCount;
		}
	}

	public float HealthFromEating
	{
		get
		{
			return Challenge.Instance == null ? 0 : Challenge.Instance.HealthFromEating;
		}
	}

	public float HealthFromStarving
	{
		get
		{
			return Challenge.Instance == null ? 0 : Challenge.Instance.HealthFromStarving;
		}
	}

	public float PlayerHealthRatio
	{
		get
		{
			// Current health divided by max health. For example, 15 out of 20 gives 0.75.
			return Player.Instance == null ? 0 : Player.Instance.Health.Get() / (float)Player.Instance.MaxHealth.Get();
		}
	}

	public float PlayerAttackDamage
	{
		get
		{
			if (Player.Instance != null)
			{
				Weapon.Data weaponData = Player.Instance.InventoryData.Weapon;
				// Gives 0 unless both the weapon slot and its card are present.
				if (weaponData != null && weaponData.Card != null)
				{
					return weaponData.Card.WeaponDamage;
				}
			}
			return 0;
		}
	}
	
	public float PlayerThiefResourceMultiplier
	{
		get
		{
			return Player.Instance == null ? 0 : Player.Instance.ThiefResourceMultiplier;
		}
		
		set
		{
			// A write with no player is silently dropped. The next read then returns 0.
			if (Player.Instance != null)
			{
				Player.Instance.ThiefResourceMultiplier = value;
			}
		}
	}
	
	public float PlayerThiefEquipmentMultiplier
	{
		get
		{
			return Player.Instance == null ? 0 : Player.Instance.ThiefEquipmentMultiplier;
		}
		
		set
		{
			if (Player.Instance != null)
			{
				Player.Instance.ThiefEquipmentMultiplier = value;
			}
		}
	}
	
	public float PlayerWeaponDamageMultiplier
	{
		get
		{
			return Player.Instance == null ? 0 : Player.Instance.WeaponDamageMultiplier;
		}
		
		set
		{
			if (Player.Instance != null)
			{
				Player.Instance.WeaponDamageMultiplier = value;
			}
		}
	}

	/// <summary>
	/// Walks player, then companion card, then persistent stats, and throws NotSupportedException
	/// at the first missing link. The messages name PersistentCompanionHealth even when
	/// PersistentCompanionMaxHealth is the caller.
	/// </summary>
	private CompanionStats GetCompanionStats()
	{
		var player = Player.Instance;
		if (player == null)
		{
			throw new System.NotSupportedException("Cannot access PersistentCompanionHealth without a player");
		}

		var companionCard = player.CompanionCard;
		if (companionCard == null)
		{
			throw new System.NotSupportedException("Cannot access PersistentCompanionHealth without a companion");
		}

		var stats = companionCard.Stats;
		if (stats == null)
		{
			throw new System.NotSupportedException("Cannot access PersistentCompanionHealth without a companion with persistent stats");
		}
		return stats;
	}
	
	public float PersistentCompanionHealth
	{
		get
		{
			var stats = GetCompanionStats();
			// Unlike the other properties here, this throws rather than returning 0 when there is
			// no player or no companion stats.
			return stats.Health.Get();
		}
	}

	public float PersistentCompanionMaxHealth
	{
		get
		{
			var stats = GetCompanionStats();
			return (float)stats.MaxHealth.Get();
		}
	}
}
