/*
 * Treats the dungeon's first map layout set as a fixed level list: level N uses entry N, clamped
 * to the last entry, and reaching that last entry marks the final level.
 */
using Fentera.Data;
using System.Linq;
using UnityEngine;

public class DungeonSizeLevelIndex : DungeonSize
{
	public override bool IsOnLastLevel(Dungeon a_dungeon, int a_mapSlotRunningTotal)
	{
		MapLayoutSet mapLayoutSet = a_dungeon.MapLayoutSets.First();
		// For example, with 4 entries, level 3 and every level after it count as the last level.
		return a_dungeon.LevelIndex >= mapLayoutSet.Entries.Count - 1;
	}

	public override MapLayoutData GetMapLayoutData(Dungeon a_dungeon)
	{
		MapLayoutSet mapLayoutSet = a_dungeon.MapLayoutSets.First();
		int level = Mathf.Clamp(a_dungeon.LevelIndex, 0, mapLayoutSet.Entries.Count - 1);
		return mapLayoutSet.Entries[level].Definition.Data;
	}

	public override void GetAnecdoteLocation(Dungeon a_dungeon, out int a_dungeonIndex, out int a_levelIndex)
	{
		MapLayoutSet mapLayoutSet = a_dungeon.MapLayoutSets.First();
		a_dungeonIndex = Mathf.FloorToInt(mapLayoutSet.Entries.Count * 0.5f);
		// Uses the middle entry and half of its unreserved slots; for example, 5 entries give
		// entry 2.
		a_levelIndex = Mathf.FloorToInt(mapLayoutSet.Entries[a_dungeonIndex].Definition.Data.UnreservedSlotDataCount * 0.5f);
	}
}
