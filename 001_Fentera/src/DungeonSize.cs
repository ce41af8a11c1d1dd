/*
 * Base for strategies that decide how many maps a dungeon has and which layout each level uses.
 * Subclasses supply the last-level test, the layout choice and the anecdote location, and can save
 * and load their own state.
 */
using Fentera.Data;
using UnityEngine;

public abstract class DungeonSize : MonoBehaviour, IMapLayoutDataSource
{
	public abstract bool IsOnLastLevel(Dungeon a_dungeon, int a_mapSlotRunningTotal);
	public virtual DungeonSizeData Save() { return new DungeonSizeData(); }
	public virtual void Load(DungeonSizeData a_dungeonSizeData) { }

	public virtual void Init(Dungeon a_dungeon) { }
	public abstract MapLayoutData GetMapLayoutData(Dungeon a_dungeon);
	public abstract void GetAnecdoteLocation(Dungeon a_dungeon, out int a_dungeonIndex, out int a_levelIndex);

	public EncounterCard GetTransitionCardPrefab(Dungeon a_dungeon, MapLayoutData a_mapLayoutData)
	{
		// Adds the upcoming map's unreserved slots to the running total, so the test covers the
		// map about to be generated.
		bool onLastLevel = IsOnLastLevel(a_dungeon, a_dungeon.MapSlotRunningTotal + a_mapLayoutData.UnreservedSlotDataCount);

		if (onLastLevel) // the dungeon ending card should come before the last map has been generated
		{
			return Dungeon.GetTransitionCardPrefab(a_dungeon.DungeonEndCards, a_dungeon.LevelIndex, a_dungeon.DungeonEndSelectionMode);
		}
		
		return Dungeon.GetTransitionCardPrefab(a_dungeon.LevelExitCards, a_dungeon.LevelIndex, a_dungeon.LevelExitSelectionMode);
	}
}
