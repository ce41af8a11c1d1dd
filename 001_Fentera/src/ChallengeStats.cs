/*
 * Accumulates per-combat CombatStatsData records in a ChallengeStatsData and counts how many enemy
 * or friendly kills match a creature type flag. Awake publishes the component through the static
 * Instance. Init or Load must run before AddCombatStats or the counting methods, because m_data
 * starts null. The two private iterators flatten the kill lists of every stored record, and
 * GetAIOfTypeKilledCount filters them with a bitwise flag test.
 */
using System.Collections.Generic;
using Fentera.Data;
using UnityEngine;

public class ChallengeStats : MonoBehaviour
{
	
	public ChallengeStats()
	{
	}

	
	public static ChallengeStats Instance
	{
		get
		{
			return ChallengeStats.m_instance;
		}
	}

	
	/// <summary>
	/// Lazily yields the creature type of each enemy kill from every stored record, in insertion
	/// order. It rereads m_data on each enumeration, so the counts include records added since the
	/// last call.
	/// </summary>
	private IEnumerable<int> EnemyAIKilled
	{
		get
		{
			int num;
			for (int i = 0; i < this.m_data.CombatStatsData.Count; i = num + 1)
			{
				CombatStatsData combatStatsData = this.m_data.CombatStatsData[i];
				for (int j = 0; j < combatStatsData.EnemyAIKilled.Count; j++)
				{
					yield return combatStatsData.EnemyAIKilled[j];
				}
				num = i;
			}
			yield break;
		}
	}

	
	private IEnumerable<int> FriendlyAIKilled
	{
		get
		{
			int num;
			for (int i = 0; i < this.m_data.CombatStatsData.Count; i = num + 1)
			{
				CombatStatsData combatStatsData = this.m_data.CombatStatsData[i];
				for (int j = 0; j < combatStatsData.FriendlyAIKilled.Count; j++)
				{
					yield return combatStatsData.FriendlyAIKilled[j];
				}
				num = i;
			}
			yield break;
		}
	}

	
	private void Awake()
	{
		ChallengeStats.m_instance = this;
	}

	
	/// <summary>
	/// Clears the static reference only if it still points here, so a newer instance set by a later
	/// Awake is kept.
	/// </summary>
	private void OnDestroy()
	{
		if (ChallengeStats.m_instance == this)
		{
			ChallengeStats.m_instance = null;
		}
	}

	
	public void Init()
	{
		this.m_data = new ChallengeStatsData();
	}

	
	public ChallengeStatsData Save()
	{
		return new ChallengeStatsData(this.m_data);
	}

	
	public void Load(ChallengeStatsData a_data)
	{
		this.m_data = new ChallengeStatsData(a_data);
	}

	
	public void AddCombatStats(CombatStatsData a_combatStatsData)
	{
		this.m_data.CombatStatsData.Add(a_combatStatsData);
	}

	
	public int GetEnemyAIOfTypeKilledCount(CreatureType a_creatureType)
	{
		return this.GetAIOfTypeKilledCount(a_creatureType, this.EnemyAIKilled);
	}

	
	public int GetFriendlyAIOfTypeKilledCount(CreatureType a_creatureType)
	{
		return this.GetAIOfTypeKilledCount(a_creatureType, this.FriendlyAIKilled);
	}

	
	private int GetAIOfTypeKilledCount(CreatureType a_creatureType, IEnumerable<int> a_source)
	{
		int num = 0;
		foreach (int num2 in a_source)
		{
			CreatureType creatureType = (CreatureType)num2;
			// Matches on any shared flag bit. Querying X|Y counts stored kills of X or of Y, and a
			// kill carrying both still counts once.
			if ((creatureType & a_creatureType) != 0)
			{
				num++;
			}
		}
		return num;
	}

	
	private static ChallengeStats m_instance;

	
	private ChallengeStatsData m_data;
}
