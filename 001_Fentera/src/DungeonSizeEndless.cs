/*
 * Sizes an endless dungeon and never reports a last level, so only level exit cards are chosen.
 * Layouts queued by QueueMapLayoutData or restored by Load are served first, in order. Once the
 * queue is empty, a layout is drawn at random from every entry with at least one unreserved slot.
 * Save and Load carry the pending queue through DungeonSizeEndlessData as copies.
 */
using Fentera.Data;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DungeonSizeEndless : DungeonSize
{
	private Queue<MapLayoutData> m_mapLayoutDataQueue = new Queue<MapLayoutData>();

	public override bool IsOnLastLevel(Dungeon a_dungeon, int a_mapSlotRunningTotal)
	{
		return false;
	}

	public override void Load(DungeonSizeData a_dungeonSizeData)
	{
		base.Load(a_dungeonSizeData);

		// Data of any other type is ignored, which leaves the queue unchanged.
		DungeonSizeEndlessData dungeonSizeEndlessSizeData = a_dungeonSizeData as DungeonSizeEndlessData;
		if (dungeonSizeEndlessSizeData != null)
		{
			for (int i = 0; i < dungeonSizeEndlessSizeData.MapLayoutDataQueue.Count; i++)
			{
				MapLayoutData mapLayoutData = new MapLayoutData(dungeonSizeEndlessSizeData.MapLayoutDataQueue[i]);
				// Restored layouts are appended after anything already queued, each as a new copy.
				m_mapLayoutDataQueue.Enqueue(mapLayoutData);
			}
		}
	}

	public override DungeonSizeData Save()
	{
		DungeonSizeEndlessData dungeonSizeEndlessSizeData = new DungeonSizeEndlessData();

		// Snapshots the queue in dequeue order without consuming it.
		List<MapLayoutData> mapLayoutDataQueueList = m_mapLayoutDataQueue.ToList();

		for (int i = 0; i < mapLayoutDataQueueList.Count; i++)
		{
			dungeonSizeEndlessSizeData.MapLayoutDataQueue.Add(new MapLayoutData(mapLayoutDataQueueList[i]));
		}

		return dungeonSizeEndlessSizeData;
	}

	public override MapLayoutData GetMapLayoutData(Dungeon a_dungeon)
	{
		if (m_mapLayoutDataQueue.Count > 0)
		{
			return m_mapLayoutDataQueue.Dequeue();
		}

		List<MapLayoutData> allPossibleMapLayoutData = new List<MapLayoutData>();
		foreach (MapLayoutSet mapLayoutSet in a_dungeon.MapLayoutSets)
		{
			foreach (MapLayoutSet.Entry entry in mapLayoutSet.Entries)
			{
				if (entry.Definition.Data.UnreservedSlotDataCount > 0)
				{
					allPossibleMapLayoutData.Add(entry.Definition.Data);
				}
			}
		}

		// The int overload of Random.Range excludes the upper bound, so the index stays within the
		// list.
		return allPossibleMapLayoutData[Random.Range(0, allPossibleMapLayoutData.Count)];
	}

	public override void GetAnecdoteLocation(Dungeon a_dungeon, out int a_dungeonIndex, out int a_levelIndex)
	{
		int totalCards = Challenge.Instance.DecksCardCount + a_dungeon.EncounterCardCount;

		a_dungeonIndex = 1;
		// Places the anecdote in dungeon 1 at half the total card count; for example, 23 cards
		// give level 11.
		a_levelIndex = Mathf.FloorToInt(totalCards * 0.5f);
	}

	public void QueueMapLayoutData(MapLayoutData a_mapLayoutData)
	{
		m_mapLayoutDataQueue.Enqueue(a_mapLayoutData);
	}
}
