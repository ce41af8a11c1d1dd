/*
 * Queues a map layout onto the current endless dungeon when the action runs. OnExecute gets the
 * dungeon size through DungeonSize, which goes from Challenge.Instance to its Dungeon to its Size
 * and yields null unless that size is a DungeonSizeEndless. It then resolves the m_mapLayout link
 * and queues a new MapLayoutData built from the definition's Data. The action ends immediately
 * whether or not anything was queued.
 */
using Fentera.Data;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Map")]
[Name("Queue Endless Map Layout")]
public class QueueEndlessMapLayoutTask : ActionTask
{
	//--------------------------------------------------------------------------------
	// variables
	//--------------------------------------------------------------------------------   

	[SerializeField][HideInInspector] public BBParameter<MapLayoutDefinitionLink> m_mapLayout = new BBParameter<MapLayoutDefinitionLink>();

	//--------------------------------------------------------------------------------
	// properties
	//--------------------------------------------------------------------------------   

	private DungeonSizeEndless DungeonSize	
	{
		get
		{
			Challenge challenge = Challenge.Instance;
			if (challenge == null)
			{
				return null;
			}
			Dungeon dungeon = challenge.Dungeon;
			if (dungeon == null)
			{
				return null;
			}
			// The as-cast gives null for any other size type, so a non-endless dungeon makes
			// OnExecute skip queueing.
			DungeonSizeEndless dungeonSize = dungeon.Size as DungeonSizeEndless;
			if (dungeonSize == null)
			{
				return null;
			}
			return dungeonSize;
		}
	}

	protected override string info { get { return "Queue "+this.agentInfo+" to Endless Dungeon"; } }

	//--------------------------------------------------------------------------------
	// methods
	//--------------------------------------------------------------------------------   

	protected override void OnExecute()
	{
		base.OnExecute();

		DungeonSizeEndless dungeonSize = this.DungeonSize;
		if(dungeonSize != null && this.m_mapLayout != null && !this.m_mapLayout.value.IsNull)
		{
			MapLayoutDefinition mapLayoutDefinition = this.m_mapLayout.value.Resolve();
			if(mapLayoutDefinition != null)
			{
				// The queue receives a MapLayoutData constructed from the definition's Data, not
				// the definition itself.
				dungeonSize.QueueMapLayoutData(new MapLayoutData(mapLayoutDefinition.Data));
			}
		}

		// Reached on every path, so a missing challenge, dungeon, link or definition still ends
		// the action.
		this.EndAction();
	}
}
