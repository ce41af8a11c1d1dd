/*
 * Builds and queries a rectangular grid of map slots and converts it to and from saved layout
 * data. Slots are created from saved slot data and placed by grid coordinates so the grid is
 * centred on this object, and a slot flagged as entry becomes the entry slot. GetMapLayoutData
 * walks the live slots back into a data object indexed by the same order method, and the static
 * GetSlot turns such an index back into a slot. Grid width, height and order method must be set
 * before slots are created or indexed, since the index mapping in both directions uses them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapLayout : MonoBehaviour
{
	[SerializeField]
	private Fentera.Data.MapLayoutData.OrderMethodType m_orderMethod;

	/// <summary>
	/// Gap added between neighbouring slots on top of the slot size.
	/// </summary>
	private readonly Vector2 m_gridSpacing = new Vector2(50.0f, 50.0f);

	private int m_gridWidth;

	private int m_gridHeight;

	private List<MapLayoutSlot> m_slots = new List<MapLayoutSlot>();

	private MapLayoutSlot m_entry;

	private MapLayoutSlot m_exitSlot;

	public int GridWidth
	{
		get { return m_gridWidth; }
		set { m_gridWidth = value; }
	}

	public int GridHeight
	{
		get { return m_gridHeight; }
		set { m_gridHeight = value; }
	}

	public Fentera.Data.MapLayoutData.OrderMethodType OrderMethod
	{
		get { return m_orderMethod; }
		set { m_orderMethod = value; }
	}
	
	public List<MapLayoutSlot> Slots
	{
		get { return m_slots; }
	}

	public MapLayoutSlot Entry
	{
		get { return m_entry; }
		set { m_entry = value; }
	}

	public MapLayoutSlot ExitSlot
	{
		get { return m_exitSlot; }
		set { m_exitSlot = value; }
	}

	public int EmptySlotCount
	{
		// Grid cells minus slots that hold cards; a 4 by 3 grid with 5 occupied slots gives 7, and
		// cells with no slot object count as empty.
		get { return GridWidth * GridHeight - Slots.Where(s => s.Cards.Count > 0).Count(); }
	}

	public IEnumerable<MapLayoutSlot> ActionableSlots
	{
		// Lazy filter evaluated on each enumeration, so it reflects the slots' current cards and
		// spices.
		get { return Slots.Where(s => s.IsActionable(this)); }
	}

	public static MapLayoutSlot GetSlot(MapLayout a_layout, int a_index)
	{
		// Negative indices mean no slot; any other index that maps to coordinates without a slot
		// also yields null through FirstOrDefault.
		if (a_index < 0)
		{
			return null;
		}

		Vector2 coords = Fentera.Data.MapLayoutData.GetCoords(a_layout.OrderMethod, a_layout.GridWidth, a_index);
		return a_layout.GetSlot(coords);
	}

    public Fentera.Data.MapLayoutData GetMapLayoutData()
    {
        Fentera.Data.MapLayoutData mapLayout = new Fentera.Data.MapLayoutData();

        mapLayout.OrderMethod = OrderMethod;
        // Every entry is filled first so grid cells without a slot still get empty slot data;
        // occupied cells are overwritten below.
        for (int i = 0; i < mapLayout.SlotData.Length; i++)
        {
            mapLayout.SlotData[i] = new Fentera.Data.MapSlotData();
        }

        foreach (MapLayoutSlot slot in Slots)
        {
            Fentera.Data.MapSlotData slotData = new Fentera.Data.MapSlotData();
            slotData.AllowedCategories = (int)slot.AllowedCategories;

            foreach (Card card in slot.Cards)
            {
                slotData.CardData.Add(card.Save() as Fentera.Data.EncounterCardData);
            }

            foreach (Spice spice in slot.Spices)
            {
                slotData.SpiceData.Add(spice.Save());
            }

            // Only the slot held in m_entry is flagged, so at most one slot is saved as entry.
            slotData.Entry = (slot == m_entry);

            int index = Fentera.Data.MapLayoutData.GetIndex(OrderMethod, GridWidth, GridHeight, (int)slot.GridPosition.x, (int)slot.GridPosition.y);
            mapLayout.SlotData[index] = slotData;
        }
        return mapLayout;
    }

	public MapLayoutSlot CreateSlot(Fentera.Data.MapSlotData a_slotData, int a_index)
	{
		Vector2 gridCoords = Fentera.Data.MapLayoutData.GetCoords(OrderMethod, GridWidth, a_index);
		int x = (int)gridCoords.x;
		int y = (int)gridCoords.y;
		return CreateSlot(x, y, a_slotData);
	}

	public MapLayoutSlot CreateSlot(int x, int y, Fentera.Data.MapSlotData a_slotData)
	{
		MapLayoutSlot slotPrefab = Map.Instance.MapLayoutSlotPrefab;
		MapLayoutSlot slot = Instantiate(slotPrefab);
		slot.gameObject.name = "(" + x + ", " + y + ")";
		slot.transform.parent = transform;
		// Step is slot size plus gap, and the offset shifts by half the grid to centre it: width 3
		// with slot width 100 gives step 150 and offset -150, so columns sit at -150, 0 and 150.
		// Rows run the other way, so row 0 has the largest z.
		float xSpacing = (float)(slotPrefab.Size.x + m_gridSpacing.x);
		float xOffset = -(slotPrefab.Size.x + m_gridSpacing.x) * ((GridWidth - 1) / 2.0f);
		
		float ySpacing = (float)(slotPrefab.Size.y + m_gridSpacing.y);
		float yOffset = (slotPrefab.Size.y + m_gridSpacing.y) * ((GridHeight - 1) / 2.0f);
		
		float xPosition = x * xSpacing;
		float yPosition = y * ySpacing;
		
		slot.transform.localPosition = new Vector3(xOffset + xPosition, 0.0f, yOffset - yPosition);
		slot.transform.localRotation = Quaternion.identity;
		slot.transform.localScale = Vector3.one;
		
		slot.GridPosition = new Vector2(x, y);
        
        // When several loaded slots are flagged as entry, the last one created wins.
        if (a_slotData.Entry)
        {
            m_entry = slot;
        }

        slot.Load(a_slotData);
		m_slots.Add(slot);
		return slot;
	}

	public MapLayoutSlot GetSlot(Vector2 a_gridPosition)
	{
		// Exact float comparison; it matches because CreateSlot sets grid positions from whole
		// numbers.
		return Slots.FirstOrDefault(s => s.GridPosition.x == a_gridPosition.x && s.GridPosition.y == a_gridPosition.y);
	}

	public MapLayoutSlot GetSlot(float x, float y)
	{
		return Slots.FirstOrDefault(s => s.GridPosition.x == x && s.GridPosition.y == y);
	}
}
