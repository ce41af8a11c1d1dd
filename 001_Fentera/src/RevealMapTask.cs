/*
 * Reveals hidden encounter cards on the map. OnExecute collects every slot whose top card is an
 * unrevealed EncounterCard, except the last selected slot; it can limit these to slots with a
 * successful path from the last selected slot, and then drops any slot that fails m_condition.
 * RevealCards orders the slots by path distance or shuffles them, trims them to m_numCards unless
 * m_all is set, and passes them to the UI reveal routine. OnRevealComplete then appends the
 * revealed cards to the blackboard list and ends. m_slots carries the chosen slots through these
 * steps. The condition is also exposed for keywords, info text and task traversal.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Name("Reveal Map")]
[Category("Map")]
public class RevealMapTask : ActionTask, IKeywordOwner, ITaskAssignable<ConditionTask>, ITaskHolder, ITaskAssignable 
{  
	//--------------------------------------------------------------------------------
	// variables
	//--------------------------------------------------------------------------------

	[SerializeField][HideInInspector]public BBParameter<bool> m_all = default(BBParameter<bool>);
	[SerializeField][HideInInspector]public BBParameter<int> m_numCards = default(BBParameter<int>);
	[SerializeField][HideInInspector]public BBParameter<bool> m_sort = default(BBParameter<bool>);
	[SerializeField][HideInInspector]public BBParameter<bool> m_checkPath = default(BBParameter<bool>);
	/// <summary>
	/// Checked once per candidate slot with that slot as agent; it is also the task reached through
	/// task and Tasks.
	/// </summary>
	[SerializeField][HideInInspector]public ConditionTask m_condition = null;
	[SerializeField][HideInInspector]public BBParameter<bool> m_moveCamera = new BBParameter<bool>(true);
    /// <summary>
    /// Cards are appended to an existing list, and nothing is stored when the list is null.
    /// </summary>
    [SerializeField][HideInInspector]public BBParameter<List<CardLink>> m_bbRevealedCards = new BBParameter<List<CardLink>>();
	[SerializeField][HideInInspector]public BBParameter<bool> m_triggerOnMapRevealEvent = new BBParameter<bool>(true);

	//--------------------------------------------------------------------------------
	// overrides
	//--------------------------------------------------------------------------------

	protected override string info
	{
		get
		{
			string text = (!m_all) ? ("Reveal " + m_numCards + " Map Slots") : "Reveal All Map Slots";
			if (m_condition != null)
			{
				text = text + "\n<i>" + GetConditionInfo(m_condition) + "</i>";
			}
			return text;
		}
	}

	//--------------------------------------------------------------------------------
	// methods
	//--------------------------------------------------------------------------------

	/// <summary>
	/// Gets a list of all the currently hidden map slots that have a valid path to the last selected, 
	/// shuffles them, shortens the list to whatever we want to reveal, sets up and stores the revealed
	/// cards on the Blackboard. Then reveals them in sequence. Waits until signaled that the reveal is
	/// complete before checking OnReveal events.
	/// </summary>
	private List<MapLayoutSlot> m_slots = new List<MapLayoutSlot>();

	protected override void OnExecute()
	{
		// m_slots is a reused field, so slots from an earlier run are cleared first.
		m_slots.Clear();

		Map map = Map.Instance;
		MapLayoutSlot lastSelectedSlot = map.LastSelectedSlot;
		List<MapLayoutSlot> mapLayout = map.MapLayout.Slots;
        foreach (MapLayoutSlot slot in mapLayout)
		{
			// Empty slots are skipped before TopCard is read.
			if (slot.Cards.Count > 0)
			{
				EncounterCard encounterCard = slot.TopCard as EncounterCard;
				if (encounterCard != null)
				{
					if (!encounterCard.Revealed)
					{
						if (slot != map.LastSelectedSlot)
						{
							// When m_checkPath is false, no path is computed. When it is true, the
							// path search reads lastSelectedSlot, so a last selected slot must
							// exist.
							if (!m_checkPath.value || map.FindPath(lastSelectedSlot.SimplePathNode, slot.SimplePathNode).Successful)
							{
								m_slots.Add(slot);
							}
						}
					}
				}
			}
		}

		// Check conditions if we have any
		if (m_condition != null)
		{
			// The loop runs backwards so that RemoveAt does not shift slots that have not been
			// checked yet.
			for (int i = m_slots.Count - 1; i >= 0; i--)
			{
				MapLayoutSlot slot = m_slots[i];
				// Agent.Make(slot) makes each slot the condition's agent, evaluated against this
				// task's blackboards.
				if (!m_condition.CheckCondition(Agent.Make(slot), this.blackboard, this.nestedBlackboards))
				{
					m_slots.RemoveAt(i);
				}
			}
		}

		if(m_slots.Count > 0)
		{
			this.StartCoroutine(this.RevealCards());
		}
		else
		{
			// With no candidates, the action succeeds at once without starting the reveal.
			this.EndAction(true);
		}
	}

	private IEnumerator RevealCards()
	{
		Map map = Map.Instance;

		// Shuffle
		if(m_sort)
		{
			MapLayoutSlot slot = map.LastSelectedSlot;
			// Ascending distance from the last selected slot puts the nearest slots first, so
			// trimming keeps the closest ones.
			m_slots = m_slots.OrderBy((MapLayoutSlot s) => { return map.FindPath(slot.SimplePathNode, s.SimplePathNode).Distance; }).ToList(); 
		}
		else 
		{                 
			m_slots.Shuffle();
		}

		// Shorten
		if(!m_all)
		{
			// With 7 candidates and m_numCards 3, the remainder is 4 and indices 3 to 6 are
			// removed, leaving 3. An m_numCards of zero or less, or fewer candidates than
			// m_numCards, keeps every slot.
			int remainder = m_slots.Count - m_numCards; 
			if(m_numCards > 0 && remainder > 0)
			{
				m_slots.RemoveRange(m_numCards, remainder);
			}
		}

		// Reveal cards
		yield return this.StartCoroutine(UI2D.Instance.RevealMapLayoutSlots.Show(m_slots, m_moveCamera.value, m_triggerOnMapRevealEvent.value, OnRevealComplete));
	}

	/// <summary>
	/// Called when the reveal is done. Sets up and stores the revealed cards on the Blackboard then ends successfully.
	/// </summary>
	private void OnRevealComplete()
	{
		// Runs as the callback handed to the UI reveal, and the action ends only here. A null
		// blackboard list skips storing but still ends successfully.
		if(m_bbRevealedCards != null && m_bbRevealedCards.value != null)
		{
			for(int i = 0; i < m_slots.Count; ++i)
			{
				MapLayoutSlot slot = m_slots[i];
				EncounterCard encounterCard = slot.TopCard as EncounterCard;
				if(encounterCard != null)
				{
					m_bbRevealedCards.value.Add(new CardLink(encounterCard));
				}
			}
			
		}
		// Equivalent to EndAction(true).
		this.EndAction(new bool?(true));
	}
    
	private string GetConditionInfo(ConditionTask a_condition)
	{
		string conditionInfo = string.Empty;

		if (a_condition != null)
		{
			// A ConditionList is described by recursing into each member and joining the results
			// with newlines; a ConditionTaskMapLayoutSlot adds its summaryInfo. Other condition
			// types add nothing.
			ConditionList conditionList = a_condition as ConditionList;
			if (conditionList != null)
			{
				foreach (ConditionTask condition in conditionList.conditions)
				{
					if (string.IsNullOrEmpty(conditionInfo))
					{
						conditionInfo = this.GetConditionInfo(condition);
					}
					else
					{
						conditionInfo = conditionInfo + "\n" + this.GetConditionInfo(condition);
					}
					
				}
			}
			
			ConditionTaskMapLayoutSlot mapLayoutSlotCondition = a_condition as ConditionTaskMapLayoutSlot;
			if (mapLayoutSlotCondition != null)
			{
				string info = mapLayoutSlotCondition.summaryInfo;
				if (!string.IsNullOrEmpty(info))
				{
					if (string.IsNullOrEmpty(conditionInfo))
					{
						conditionInfo = info;
					}
					else
					{
						conditionInfo = conditionInfo + "\n" + info;
					}
				}
			}
		}

		// A single pass replaces each pair of newlines with one, so "\n\n\n" becomes "\n\n".
		return conditionInfo.Replace("\n\n", "\n");
	}


	//--------------------------------------------------------------------------------
	// IKeywordOwner implementation
	//--------------------------------------------------------------------------------

	public IEnumerable<Keyword> Keywords
	{
		get
		{            
			// MapReveal always comes first. For a ConditionList, keywords come from members that
			// are IKeywordOwner, one level deep and not from the list itself; otherwise they come
			// from the condition directly.
			yield return Keyword.MapReveal;

			if (m_condition != null)
			{
				ConditionList conditionList = this.m_condition as ConditionList;

				if (conditionList != null)
				{
					foreach (ConditionTask condition in conditionList.conditions)
					{
						IKeywordOwner keywordOwner = condition as IKeywordOwner;

						if (keywordOwner != null)
						{
							foreach (Keyword keyword in keywordOwner.Keywords)
							{
								yield return keyword;
							}
						}
					}
				}
				else
				{
					IKeywordOwner keywordOwner = this.m_condition as IKeywordOwner;
					if (keywordOwner != null)
					{
						foreach (Keyword keyword in keywordOwner.Keywords)
						{
							yield return keyword;
						}
					}
				}
			}
		}
	}

	//--------------------------------------------------------------------------------
	// ITaskAssignable and ITaskHolder implementation
	//--------------------------------------------------------------------------------

	public NodeCanvas.Framework.Task task
	{
		get{return m_condition;}
		// The cast throws InvalidCastException for a Task that is not a ConditionTask; null is
		// accepted and clears the condition.
		set{m_condition = (ConditionTask)value;}
	}

	public IEnumerable<NodeCanvas.Framework.Task> Tasks
	{
		get
		{
			if(this.m_condition != null)
			{
				yield return m_condition;

				// Yields the condition itself first, then whatever Task.GetTasks returns for it.
				foreach(Task task in Task.GetTasks(m_condition))
				{
					yield return task;
				} 
			}
		}
	}
}
