/*
 * Graph that runs an encounter as a walk from node to node. EnterPrimeNode starts at the prime
 * node and Continue follows one outgoing connection of the current node, with each entry first
 * passing the static CanEnterNode gate. On instancing it creates one nested encounter per
 * referenced prefab and hands it to the nodes that use it. It also numbers page nodes, and holds
 * an announcement queue and a one-shot page delay for callers to fill and drain.
 */
using System.Collections.Generic;
using NodeCanvas.Framework;
using ParadoxNotion.Serialization;
using UnityEngine;

[System.Serializable]
public class EncounterTree : Graph, IStringLibraryOwner
{
	public delegate bool CanEnterDelegate();

	public delegate void OnNodeEnteredDelegate<T>(T a_node) where T : ETNode;

	[SerializeField]
	private SerializationContext m_serializationContext;

	private Node m_currentNode;
	private float m_nextPageDelay;

	/// <summary>
	/// Highest page id handed out so far. It is serialized so that new page nodes keep getting
	/// fresh ids across saves.
	/// </summary>
	[SerializeField]
	private int m_lastPageNodeId = -1;

	private Dictionary<string, Encounter> m_nestedEncounterInstances = new Dictionary<string, Encounter>();
	private List<Announcement> m_announcementQueue = new List<Announcement>();

	public static CanEnterDelegate CanEnterNode;

	public override System.Type baseNodeType => typeof(ETNode);
	public override bool requiresAgent => false;
	public override bool requiresPrimeNode => true;
	public override bool autoSort => true;

	public SerializationContext SerializationContext => m_serializationContext;
	public int LastPageNodeId { get { return m_lastPageNodeId; } set { m_lastPageNodeId = value; } }
	public Node CurrentNode => m_currentNode;
	public bool HasAnnouncements => m_announcementQueue.Count > 0;
	public Dictionary<string, Encounter> NestedEncounterInstances => m_nestedEncounterInstances;

	public StringLibrary StringLibrary
	{
		get
		{
			Encounter encounter = agent.Component as Encounter;
			if (encounter != null)
			{
				return encounter.StringLibrary;
			}
			return null;
		}
	}

	public IEnumerable<Announcement> AnnouncementQueue
	{
		get
		{
			for(int i = 0; i < m_announcementQueue.Count; i++)
			{
				yield return m_announcementQueue[i];
			}
		}
	}

	protected override void PreGraphSerialize()
	{
		base.PreGraphSerialize();
		// Points the JSON serializer at this tree's context before its data is written.
		JSONSerializer.SetContext(ref m_serializationContext);
	}

	protected override void PostGraphSerialize()
	{
		base.PostGraphSerialize();
	}

	public override void OnInstanced(Transform a_transform)
	{
		base.OnInstanced(a_transform);

		for (int nodeIndex = 0; nodeIndex < allNodes.Count; nodeIndex++)
		{
			var node = allNodes[nodeIndex] as NestedEncounterNode;
			// Instances are keyed by prefab Id, so two nodes referring to the same prefab share
			// one instance.
			if (node != null && node.EncounterPrefab != null)
			{
				var encounterPrefab = node.EncounterPrefab;
				var encounterInstance = GetNestedEncounterInstance(encounterPrefab, a_transform);
				node.SetEncounterInstance(encounterInstance);
			}
		}
	}

	/// <summary>
	/// Get the local encounter instance of the reference encounter, instantiate and store a new encounter
	/// instance if we can't find one
	/// </summary>
	/// <param name="a_encounterPrefab">The encounter prefab we are referring to</param>
	/// <param name="a_parent">Change the parent of the object to this transform</param>
	public Encounter GetNestedEncounterInstance(Encounter a_encounterPrefab, Transform a_parent)
	{
		Encounter ret = null;
		if (!NestedEncounterInstances.TryGetValue(a_encounterPrefab.Id, out ret))
		{
			// An instance is only created on a miss, so the Add cannot collide because TryGetValue
			// just failed for that Id.
			ret = ObjectUtils.Instantiate(a_encounterPrefab, a_parent, true);
			NestedEncounterInstances.Add(a_encounterPrefab.Id, ret);
		}
		return ret;
	}

	public override void UpdateNodeIDs(bool alsoReorderList)
	{
		base.UpdateNodeIDs(alsoReorderList);

		UpdatePageNodeIds();
	}

	private void Awake()
	{
		var allNodes = this.GetAllNodesOfType<ETNode>();
		foreach (var node in allNodes)
		{
			node.Init();
		}
	}

	public void EnterPrimeNode()
	{
		EnterNode(primeNode);
	}

	public void Continue(int a_index = 0)
	{
		// With three out connections, only indices 0 to 2 continue; any other index, such as -1 or
		// 3, stops the tree.
		if (a_index < 0 || a_index > m_currentNode.outConnections.Count - 1)
		{
			Stop();
		}
		else
		{
			EnterNode(m_currentNode.outConnections[a_index].targetNode);
		}
	}

	private void EnterNode(Node a_node)
	{
		// With no gate registered, every node may be entered.
		if (CanEnterNode == null || CanEnterNode())
		{
			m_currentNode = a_node;
			m_currentNode.Execute(agent, blackboard, nestedBlackboards);
		}
		else
		{
			Stop();
		}
	}

	private void UpdatePageNodeIds()
	{
		var pageNodes = this.GetAllNodesOfType<PageNode>();
		foreach (var pageNode in pageNodes)
		{
			// Negative ids mark unnumbered page nodes. With the counter at 4, two new ones get 5
			// and 6, and numbered ones keep their ids.
			if (pageNode.PageNodeId < 0)
			{
				m_lastPageNodeId++;
				pageNode.PageNodeId = m_lastPageNodeId;
			}
		}
	}
	
	public void QueueAnnouncement(Announcement a_announcement)
	{
		m_announcementQueue.Add(a_announcement);
	}
	
	public void ClearAnnouncements()
	{
		m_announcementQueue.Clear();
	}
	
	public void SetNextPageDelay(float a_delay)
	{
		m_nextPageDelay = a_delay;
	}
	
	public float ConsumeNextPageDelay()
	{
		// Returns the stored delay and resets it to zero, so a second call returns 0 until a new
		// delay is set.
		float delay = m_nextPageDelay;
		m_nextPageDelay = 0.0f;
		return delay;
	}
}
