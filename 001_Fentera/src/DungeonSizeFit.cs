/*
 * Picks a sequence of map sizes whose unreserved slots add up exactly to the challenge's deck
 * cards plus the dungeon's encounter cards. Init lists every non-decreasing combination of the
 * available layout sizes that hits that total, with exactly m_numLevels maps when that is nonzero,
 * and picks one at random. Each GetMapLayoutData call then moves to the next size and picks a
 * random layout of that size, avoiding repeats until every layout of that size has been used. The
 * combo index, size index and used layouts are saved and loaded, but the combos themselves are
 * rebuilt only by Init.
 */
using Fentera.Data;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DungeonSizeFit : DungeonSize
{
	/// <summary>
	/// One candidate sequence of map sizes, in the order the maps will be generated.
	/// </summary>
	public class Combo
	{
		public List<int> MapSizes = new List<int>();

		public Combo() { }

		/// <summary>
		/// Copies the size list, so each branch of the search can extend its own copy.
		/// </summary>
		public Combo(Combo a_combo)
		{
			MapSizes = new List<int>(a_combo.MapSizes);
		}

		public int TotalComboSize
		{
			get
			{
				int totalMapComboCount = 0;
				for (int i = 0; i < MapSizes.Count; i++)
				{
					totalMapComboCount += MapSizes[i];
				}
				return totalMapComboCount;
			}
		}
	}

	[SerializeField]
	private int m_numLevels;

	private List<Combo> m_combos = new List<Combo>();
	/// <summary>
	/// Starts at -1 because GetMapLayoutData increments before reading, so the first map uses size
	/// index 0.
	/// </summary>
	private int m_sizeIndex = -1;
	private int m_comboIndex;
	private List<MapLayoutData> m_usedMapLayoutData = new List<MapLayoutData>();

	private Combo CurrentCombo { get { return m_combos[m_comboIndex]; } }

	public override bool IsOnLastLevel(Dungeon a_dungeon, int a_mapSlotRunningTotal)
	{
		// True once the size just consumed is the combo's last one; the running-total argument is
		// not used.
		return m_sizeIndex == CurrentCombo.MapSizes.Count - 1;
	}

	public override MapLayoutData GetMapLayoutData(Dungeon a_dungeon)
	{
		m_sizeIndex++;
		int currentSize = CurrentCombo.MapSizes[m_sizeIndex];
		MapLayoutData mapLayoutData = GetMapLayoutDataOfSize(a_dungeon, currentSize);
		m_usedMapLayoutData.Add(mapLayoutData);
		return mapLayoutData;
	}

	public override DungeonSizeData Save()
	{
		DungeonSizeFitData dungeonSizeFitData = new DungeonSizeFitData();
		dungeonSizeFitData.ComboIndex = m_comboIndex;
		dungeonSizeFitData.SizeIndex = m_sizeIndex;

		for (int i = 0; i < m_usedMapLayoutData.Count; i++)
		{
			dungeonSizeFitData.UsedMapLayoutData.Add(new MapLayoutData(m_usedMapLayoutData[i]));
		}

		return dungeonSizeFitData;
	}

	public override void Load(DungeonSizeData a_dungeonSizeData)
	{
		base.Load(a_dungeonSizeData);

		DungeonSizeFitData dungeonSizeFitData = a_dungeonSizeData as DungeonSizeFitData;
		if (dungeonSizeFitData != null)
		{
			m_comboIndex = dungeonSizeFitData.ComboIndex;
			m_sizeIndex = dungeonSizeFitData.SizeIndex;

			for (int i = 0; i < dungeonSizeFitData.UsedMapLayoutData.Count; i++)
			{
				m_usedMapLayoutData.Add(new MapLayoutData(dungeonSizeFitData.UsedMapLayoutData[i]));
			}
		}
	}

	public override void Init(Dungeon a_dungeon)
	{
		base.Init(a_dungeon);

		m_combos = GetCombos(a_dungeon, Challenge.Instance);
		if (m_combos.Count > 0)
		{
			m_comboIndex = Random.Range(0, m_combos.Count);
		}
		else
		{
			Debug.LogError("DungeonSizeFit.Init unable to find any fits for " + a_dungeon + " in " + Challenge.Instance, a_dungeon);
		}
	}

	private MapLayoutData GetMapLayoutDataOfSize(Dungeon a_dungeon, int a_size)
	{
		List<MapLayoutData> possibleMapLayoutData = new List<MapLayoutData>();
		foreach (MapLayoutSet mapLayoutSet in a_dungeon.MapLayoutSets)
		{
			foreach (MapLayoutSet.Entry entry in mapLayoutSet.Entries)
			{
				if (entry.Definition.Data.UnreservedSlotDataCount == a_size)
				{
					possibleMapLayoutData.Add(entry.Definition.Data);
				}
			}
		}

		return GetUnusedMapLayoutData(possibleMapLayoutData);
	}

	private MapLayoutData GetUnusedMapLayoutData(List<MapLayoutData> a_possibleMapLayoutData)
	{
		List<MapLayoutData> usableMapLayoutData = a_possibleMapLayoutData.Where(m => !m_usedMapLayoutData.Contains(m)).ToList();
		if (!usableMapLayoutData.Any())
		{
			// When every layout of this size has been used, those uses are forgotten and the pick
			// is retried, so repeats start only after a full cycle.
			for (int i = 0; i < a_possibleMapLayoutData.Count; i++)
			{
				m_usedMapLayoutData.Remove(a_possibleMapLayoutData[i]);
			}

			return GetUnusedMapLayoutData(a_possibleMapLayoutData);
		}

		int dataIndex = Random.Range(0, usableMapLayoutData.Count);
		return usableMapLayoutData[dataIndex];
	}

	private List<int> GetMapLayoutSizes(Dungeon a_dungeon)
	{
		List<int> sizes = new List<int>();

		foreach (MapLayoutSet mapLayoutSet in a_dungeon.MapLayoutSets)
		{
			foreach (MapLayoutSet.Entry entry in mapLayoutSet.Entries)
			{
				int mapSize = entry.Definition.Data.UnreservedSlotDataCount;
				if (!sizes.Contains(mapSize))
				{
					sizes.Add(mapSize);
				}
			}
		}

		// Distinct sizes, sorted ascending.
		return sizes.OrderBy(s => s).ToList();
	}

	public List<Combo> GetCombos(Dungeon a_dungeon, Challenge a_challenge)
	{
		List<Combo> allCombos = new List<Combo>();

		List<int> sizes = GetMapLayoutSizes(a_dungeon);

		// The target total; every finished combo's sizes sum exactly to this value.
		int cardLimit = a_challenge.DecksCardCount + a_dungeon.EncounterCardCount;

		for (int i = 0; i < sizes.Count; i++)
		{
			int size = sizes[i];
			// Each size that fits on its own starts a search with that size first.
			if (size <= cardLimit)
			{
				List<Combo> finishedCombos = new List<Combo>();

				Combo combo = new Combo();
				combo.MapSizes.Add(size);

				GetComboRecursive(sizes, cardLimit, combo, finishedCombos);

				for (int j = 0; j < finishedCombos.Count; j++)
				{
					allCombos.Add(finishedCombos[j]);
				}
			}
		}

		return allCombos;
	}

	private void GetComboRecursive(List<int> a_mapLayoutSizes, int a_cardLimit, Combo a_combo, List<Combo> a_finishedCombos)
	{
		int sum = a_combo.TotalComboSize;

		// A combo is finished when it reaches the limit exactly and, if a level count is set, has
		// that many maps; with a fixed count, a combo that reaches the total too early can still
		// grow with size-0 maps.
		if (sum == a_cardLimit && (m_numLevels == 0 || a_combo.MapSizes.Count == m_numLevels))
		{
			a_finishedCombos.Add(a_combo);
		}
		else if (m_numLevels == 0 || a_combo.MapSizes.Count < m_numLevels)
		{
			for (int i = 0; i < a_mapLayoutSizes.Count; i++)
			{
				Combo combo = new Combo(a_combo);

				int comboSize = a_mapLayoutSizes[i];
				int lastSize = combo.MapSizes[combo.MapSizes.Count - 1];
				// Only sizes at least as large as the last one are added, so each set of sizes
				// appears once, in ascending order; for example, sizes 2 and 3 with limit 5 yield
				// only [2,3]. Zero-size maps are allowed only with a fixed level count, which
				// bounds how many can be added.
				if (comboSize >= lastSize && sum + comboSize <= a_cardLimit && (comboSize > 0 || m_numLevels > 0))
				{
					combo.MapSizes.Add(comboSize);
					GetComboRecursive(a_mapLayoutSizes, a_cardLimit, combo, a_finishedCombos);
				}
			}
		}
	}

	public override void GetAnecdoteLocation(Dungeon a_dungeon, out int a_dungeonIndex, out int a_levelIndex)
	{
		Combo combo = CurrentCombo;
		// Puts the anecdote in the middle map, halfway through its size; for example, sizes
		// [2,3,5] give map 1 and level 1.
		a_dungeonIndex = Mathf.FloorToInt(combo.MapSizes.Count * 0.5f);
		a_levelIndex = Mathf.FloorToInt(combo.MapSizes[a_dungeonIndex] * 0.5f);
	}
}
