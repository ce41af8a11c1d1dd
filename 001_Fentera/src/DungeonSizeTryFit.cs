using Fentera.Data;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DungeonSizeTryFit : DungeonSize
{
	/// <summary>
	/// Rebuilds a random plan on every call, so levels can come from different plans; only the pick
	/// at this level index is used.
	/// </summary>
	public override MapLayoutData GetMapLayoutData(Dungeon a_dungeon)
	{
		// Gather the dungeon's map layout data in one list
		List<MapLayoutData> allPossibleMapLayoutData = new List<MapLayoutData>();
		foreach (MapLayoutSet mapLayoutSet in a_dungeon.MapLayoutSets)
		{
			foreach (MapLayoutSet.Entry entry in mapLayoutSet.Entries)
			{
				allPossibleMapLayoutData.Add(entry.Definition.Data);
			}
		}

		int encounterCardCount = a_dungeon.EncounterCardCount;

		int deckEncounterCardCount = 0;
		foreach (CardSet deck in Challenge.Instance.Decks)
		{
			deckEncounterCardCount += deck.Cards.Count(c => c is EncounterCard);
		}

		int maxPossibleNumCards = encounterCardCount + deckEncounterCardCount;

		int mapSlotRunningTotal = 0;

		List<MapLayoutData> possibleMapLayoutData = new List<MapLayoutData>();
		while (mapSlotRunningTotal < maxPossibleNumCards)
		{
			// Less-or-equal lets a pick exactly fill the remaining card count; a layout with no
			// unreserved slot fills nothing, so it is never picked.
			IEnumerable<MapLayoutData> filteredMapLayoutData = allPossibleMapLayoutData.Where(l => l.UnreservedSlotDataCount > 0 && l.UnreservedSlotDataCount <= maxPossibleNumCards - mapSlotRunningTotal);
			if (filteredMapLayoutData.Any())
			{
				List<MapLayoutData> filteredMapLayoutDataList = filteredMapLayoutData.ToList();
				MapLayoutData mapLayoutData = filteredMapLayoutDataList[Random.Range(0, filteredMapLayoutDataList.Count)];
				possibleMapLayoutData.Add(mapLayoutData);
				mapSlotRunningTotal += mapLayoutData.UnreservedSlotDataCount;
			}
			else
			{
				break;
			}
		}

		// Get a list of the sorted (by level of difficult) map data
		possibleMapLayoutData = possibleMapLayoutData.OrderBy(m => m.FilledSlotData.Count).ToList();

		// Throws if no layout fitted, since the list is then empty.
		MapLayoutData mapLayoutDataAtIndex = possibleMapLayoutData[Mathf.Clamp(a_dungeon.LevelIndex, 0, possibleMapLayoutData.Count - 1)];
		return mapLayoutDataAtIndex;
	}

	public override bool IsOnLastLevel(Dungeon a_dungeon, int a_mapSlotRunningTotal)
	{
		int encounterCardCount = a_dungeon.EncounterCardCount;

		int deckEncounterCardCount = 0;
		foreach (CardSet deck in Challenge.Instance.Decks)
		{
			deckEncounterCardCount += deck.Cards.Count(c => c is EncounterCard);
		}

		int maxPossibleNumCards = encounterCardCount + deckEncounterCardCount;

		List<MapLayoutData> possibleMapLayoutData = new List<MapLayoutData>();
		foreach (MapLayoutSet mapLayoutSet in a_dungeon.MapLayoutSets)
		{
			foreach (MapLayoutSet.Entry entry in mapLayoutSet.Entries)
			{
				// Uses less-or-equal, like the plan built in GetMapLayoutData, so a map that
				// exactly fills the remainder still counts as fitting.
				if (entry.Definition.Data.UnreservedSlotDataCount > 0 && entry.Definition.Data.UnreservedSlotDataCount <= maxPossibleNumCards - a_mapSlotRunningTotal)
				{
					possibleMapLayoutData.Add(entry.Definition.Data);
				}
			}
		}

		return possibleMapLayoutData.Count == 0;
	}

	public override void GetAnecdoteLocation(Dungeon a_dungeon, out int a_dungeonIndex, out int a_levelIndex)
	{
		int totalCards = Challenge.Instance.DecksCardCount + a_dungeon.EncounterCardCount;

		a_dungeonIndex = 1;
		a_levelIndex = Mathf.FloorToInt(totalCards * 0.5f);
	}
}
