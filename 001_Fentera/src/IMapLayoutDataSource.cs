/*
 * Provides a dungeon's map layout data and its transition card prefab.
 */
using Fentera.Data;

public interface IMapLayoutDataSource
{
	MapLayoutData GetMapLayoutData(Dungeon a_dungeon);

	EncounterCard GetTransitionCardPrefab(Dungeon a_dungeon, MapLayoutData a_mapLayoutData);
}
