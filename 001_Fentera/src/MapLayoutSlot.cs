/*
 * One cell of the map grid: a card container that also carries the spices placed on it, its grid
 * position and the categories it accepts. Its position is mirrored into an optional path node, and
 * its selectability is recomputed on Awake and whenever a card arrives or leaves, together with
 * its collider height and spice positions. Spices are applied one at a time through a chain of
 * callbacks, each step letting the player's run end on wounds before moving on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MapLayoutSlot : CardContainer
{
	/// <summary>
	/// Bit flags, so a slot can accept several categories; Default | Transition is 3, and 0 means
	/// none.
	/// </summary>
	[Flags]
	public enum Category
	{
		Default = 1 << 0,
		Transition = 1 << 1,
		Unmarked = 1 << 2
	}

	[SerializeField]
	private CardTemplate m_cardTemplatePrefab;

	[NonSerialized]
	public int scratchDistance = 0;
	
	private EncounterCard m_encounterCardPrefab;


	[SerializeField, HideInInspector]
	private Vector2 m_gridPosition;

	[SerializeField]
	private SimplePathNode m_simplePathNode;
	
	private List<Spice> m_spices = new List<Spice>();
	private Queue<Spice> m_applySpicesQueue = new Queue<Spice>();
	
	[SerializeField]
	private float m_spiceYOffset = 0.0f;
	

	private Category m_allowedCategories;

    private Fentera.Data.MapSlotData m_prefillData;

	public Category AllowedCategories
	{
		get { return m_allowedCategories; }
	}

    public EncounterCard EncounterCardPrefab
	{
		get { return m_encounterCardPrefab; }
        set { m_encounterCardPrefab = value; }
	}

	public SimplePathNode SimplePathNode
	{
		get { return m_simplePathNode; }
	}

	public List<Spice> Spices
	{
		get { return m_spices; }
	}

    public Fentera.Data.MapSlotData PrefillData
    {
        get { return m_prefillData; }
        set { m_prefillData = value; }
    }

	/// <summary>
	/// Setting the position also updates the path node, keeping pathfinding on the layout's
	/// coordinates.
	/// </summary>
	public Vector2 GridPosition
	{
		get { return m_gridPosition; }
		set
		{
			m_gridPosition = value;
			if(m_simplePathNode != null)
			{
				m_simplePathNode.GridPosition = value;
			}
		}
	}

	/// <summary>
	/// Read from the card template's box collider, using x and z because the slot lies flat; the
	/// layout spaces slots with it.
	/// </summary>
	public Vector2 Size
	{
		get
		{
			BoxCollider collider = m_cardTemplatePrefab.GetComponent<Collider>() as BoxCollider;
			return new Vector2(collider.size.x, collider.size.z);
		}
	}

	public bool IsComplete
	{
		get
		{
			if(TopCard == null)
			{
				return false;
			}

			return (TopCard as EncounterCard).Complete;
		}
	}

	/// <summary>
	/// A slot with no cards can never be moved to; the free roam cheat allows any other slot,
	/// otherwise it must be adjacent to the last selected slot.
	/// </summary>
	public bool CanMoveTo
	{
		get
		{

			if(Cards.Count == 0)
			{
				return false;
			}


			if (DebugMenu_Cheats.FreeRoam)
			{
				return true;
			}

			return IsNextTo(Map.Instance.LastSelectedSlot);
		}
	}

	public bool SpiceBlocked
	{
		get
		{
			for(int i = 0; i < Spices.Count; i ++)
			{
				if(Spices[i].BlocksPlayer)
				{
					return true;
				}
			}
			return false;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		Selectable.OnHoverEvent += OnSelectableHovered;
		
		UpdateSlot();
	}

	public void Load(Fentera.Data.MapSlotData a_slotData)
	{
		m_allowedCategories = (Category)a_slotData.AllowedCategories;
	}

	public void UpdateSlot()
	{
		// A slot with no allowed categories is disabled and skips repositioning its spices.
		if((int)AllowedCategories == 0)
		{
			this.Selectable.enabled = false;
			return;
		}

		Selectable.enabled = true;
		Selectable.IsSelectable = CanMoveTo;

		RepositionSpices();
	}

	private void ResizeCollider()
	{
		BoxCollider boxCollider = GetComponent<BoxCollider>();
		if(boxCollider != null)
		{
			Vector3 size = boxCollider.size;
			// Height is 10 plus the card spacing per card, and the centre sits at half the height
			// so the bottom stays at the slot's base: 3 cards with spacing 2 give height 16 and
			// centre 8.
			size.y = 10.0f + Layout.CardSpacing.y * Cards.Count;
			boxCollider.size = size;
			Vector3 center = boxCollider.center;
			center.y = size.y / 2.0f;
			boxCollider.center = center;
		}
	}

	protected override void OnCardArrived(MotionTarget a_motionTarget, ArrangeData a_arrangeData)
	{
		base.OnCardArrived(a_motionTarget, a_arrangeData);

		UpdateSlot();
		ResizeCollider();
	}

	protected override void OnCardRemoved(Card a_card)
	{
		base.OnCardRemoved(a_card);

		Selectable.Group.Remove(a_card.Selectable);
		a_card.PopHighlight(false);

		UpdateSlot();
		ResizeCollider();
	}

	private void OnSelectableHovered(UISelectable a_selectable, bool a_hover)
	{
		if(TopCard != null)
		{
			TopCard.Selectable.Hover(a_hover);
		}
	}

	protected override void OnAcquireCard(Card a_card, int a_index)
	{
		
	}

	/// <summary>
	/// True only at a grid distance of exactly one along a row or column: (1,1) and (1,2) are
	/// neighbours, (1,1) and (2,2) are not, and a slot is not next to itself.
	/// </summary>
	public bool IsNextTo(MapLayoutSlot a_slot)
	{
		int x = Mathf.RoundToInt(this.GridPosition.x);
		int y = Mathf.RoundToInt(this.GridPosition.y);
		int fx = Mathf.RoundToInt(a_slot.GridPosition.x);
		int fy = Mathf.RoundToInt(a_slot.GridPosition.y);

		int xDiff = Mathf.Abs(x - fx);
		int yDiff = Mathf.Abs(y - fy);

		return xDiff + yDiff == 1;
	}

	public bool IsAt(Vector2 a_pos)
	{
		return Mathf.RoundToInt(GridPosition.x) == Mathf.RoundToInt(a_pos.x) && Mathf.RoundToInt(this.GridPosition.y) == Mathf.RoundToInt(a_pos.y);
	}

	public bool InRow(float a_row)
	{
		return Mathf.RoundToInt(this.GridPosition.y) == Mathf.RoundToInt(a_row);
	}

	public bool InColumn(float a_column)
	{
		return Mathf.RoundToInt(this.GridPosition.x) == Mathf.RoundToInt(a_column);
	}

	public bool IsInArea(Vector2 a_first, Vector2 a_second)
	{
		float minX = Mathf.Min(a_first.x, a_second.x);
		float maxX = Mathf.Max(a_first.x, a_second.x);
		
		float minY = Mathf.Min(a_first.y, a_second.y);
		float maxY = Mathf.Max(a_first.y, a_second.y);
		
		// Each bound is widened by 0.2; with corners (0,0) and (2,1), a slot at (2.1,1) still
		// counts as inside.
		if(this.GridPosition.x + .2f < minX)
		{
			return false;
		}
		if(this.GridPosition.x - .2f > maxX)
		{
			return false;
		}
		if(this.GridPosition.y + .2f < minY)
		{
			return false;
		}
		if(this.GridPosition.y - .2f > maxY)
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Spices already in the applied list are left out; without a list, every spice is returned in
	/// a new list.
	/// </summary>
	public List<Spice> GetSpices(List<Spice> a_appliedSpices = null)
	{
		List<Spice> list = new List<Spice>();
		for(int i = 0; i < Spices.Count; i ++)
		{
			Spice spice = Spices[i];
			if(a_appliedSpices == null || a_appliedSpices.Contains(spice) == false)
			{
				list.Add(spice);
			}
		}
		return list;
	}
	
	/// <summary>
	/// Spices not yet applied are queued and, when a list is given, recorded in it so later calls
	/// skip them. The chain starts with movement allowed.
	/// </summary>
	public void ApplySpices(List<Spice> a_spices, Action<bool> a_onContinue, Action a_onFail, List<Spice> a_appliedSpices = null)
	{
		for(int i = 0; i < a_spices.Count; i ++)
		{
			Spice spice = a_spices[i];
			if(a_appliedSpices == null || a_appliedSpices.Contains(spice) == false)
			{
				m_applySpicesQueue.Enqueue(spice);
				if(a_appliedSpices != null)
				{
					a_appliedSpices.Add(spice);
				}
			}
		}
		
		if(m_applySpicesQueue.Count > 0)
		{
			ApplyNextSpice(true, a_onContinue, a_onFail);
		}
	}
	
	private void ApplyNextSpice(bool a_allowMove, Action<bool> a_onContinue, Action a_onFail)
	{
		if(m_applySpicesQueue.Count > 0)
		{
			Spice nextSpice = m_applySpicesQueue.Dequeue();
			if(nextSpice != null)
			{
                nextSpice.Apply(() => {  OnNextSpiceApplied(nextSpice, a_allowMove, a_onContinue, a_onFail); });
				
			}
		}
		else
		{
			a_onContinue(a_allowMove);
		}
	}

	private void OnNextSpiceApplied(Spice a_spice, bool a_allowMove, Action<bool> a_onContinue, Action a_onFail)
	{
		// When the run ends, the chain stops and the fail callback goes to the end of run;
		// otherwise movement stays allowed only while each applied spice is non-blocking or
		// complete, and once false it stays false.
		if(Player.Instance.TryEndRun(PlayerDeathType.Wounds, () => { OnEndRun(a_onFail); }) == false)
		{
			bool moveable = a_allowMove && (a_spice.BlocksPlayer == false || a_spice.Complete == true);
			ApplyNextSpice(moveable, a_onContinue, a_onFail);
		}
	}

	private void OnEndRun(Action a_onFail)
	{
		a_onFail();
	}
	
	public void AttachSpice(Spice a_spice)
	{
		Transform parent = GetAttachNode(a_spice);
		a_spice.transform.parent = parent;
	}
	
	/// <summary>
	/// A spice attaches to the model node named after its index in the spice list; a spice not in
	/// the list, or one with no such node, uses node 0.
	/// </summary>
	private Transform GetAttachNode(Spice a_spice)
	{
		Transform parent = null;
		int spiceCount = m_spices.IndexOf(a_spice);
		if(spiceCount >= 0)
		{
			parent = m_model.FindAttachNode(spiceCount.ToString());
		}
		if(parent == null)
		{
			parent = m_model.FindAttachNode("0");
		}
		return parent;
	}
	
	public Vector3 GetSpiceWorldPosition(Spice a_spice)
	{
		// Spices sit the configured offset above the top card's layout position, or above the base
		// when there are no cards, along the attach node's up axis.
		float yPos = m_spiceYOffset;
		if(m_cards.Count > 0)
		{
			int index = Cards.Count - 1;
			yPos += Layout.GetPosition(Cards[index], Cards, index).y;
		}
		
		Transform parent = GetAttachNode(a_spice);
		
		return parent.TransformPoint(Vector3.up * yPos);
	}
	
	public void AddSpice(Spice a_spice)
	{
		m_spices.Add(a_spice);
	}

	public void RemoveSpice(Spice a_spice)
	{
		m_spices.Remove(a_spice);
	}

	private void RepositionSpices()
	{
		foreach (Spice spice in m_spices)
		{
			spice.transform.position = GetSpiceWorldPosition(spice);
		}
	}

	public void RemoveSpices(Spice a_spicePrefab, bool a_destroy = true)
	{
		// Walks from the end of the list and matches spices by the prefab's Id.
		for(int i = m_spices.Count - 1; i >= 0; i --)
		{
			if(m_spices[i].Id == a_spicePrefab.Id)
			{
				Spice spice = m_spices[i];
				if(a_destroy)
				{
					spice.Destroy("spice_destroyed");
				}
			}
		}
	}
	
	/// <summary>
	/// Completed encounter cards are darkened as well as anything the base container darkens.
	/// </summary>
	protected override bool CheckDarken(Card a_card)
	{
		if(base.CheckDarken(a_card) == true)
		{
			return true;
		}
		
		EncounterCard encounterCard = a_card as EncounterCard;
		
		if(encounterCard != null && encounterCard.Complete)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Spices are destroyed from the end of the list, then all cards leave in one batch whose
	/// callback receives the batch data.
	/// </summary>
	public void Empty(Action<CardBatchDeal.Data> a_callback)
	{
		for(int i = m_spices.Count - 1; i >= 0; i --)
		{
			m_spices[i].Destroy("spice_destroyed");
		}


        CardBatchDeal.Data data = new CardBatchDeal.Data
        {
            Cards = new List<Card>(Cards),
            Callback = a_callback
        };

        Card.Discard(data);
	}

	/// <summary>
	/// Entry and exit slots, empty slots and slots with a blocking spice never count as actionable.
	/// </summary>
	public bool IsActionable(MapLayout a_mapLayout)
	{
		if(a_mapLayout.Entry == this)
		{
			return false;
		}
		if(a_mapLayout.ExitSlot == this)
		{
			return false;
		}
		if(Cards.Count == 0)
		{
			return false;
		}
		if(SpiceBlocked)
		{
			return false;
		}

		return true;
	}
}
