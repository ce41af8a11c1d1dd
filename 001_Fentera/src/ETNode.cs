/*
 * Base node for encounter trees that accepts any number of connections, links through ETConnection
 * and reads strings from the owning tree's library. Execution and reset are sealed and forward to
 * OnEnter and OnExit, so subclasses override those hooks instead.
 */
using System.Collections.Generic;
using NodeCanvas;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

public class ETNode : Node, IStringLibraryOwner
{
	public override int maxInConnections => -1;
	public override int maxOutConnections => -1;
	public override bool allowAsPrime => true;
	public override bool showCommentsBottom => true;
	public override System.Type outConnectionType => typeof(ETConnection);
	protected EncounterTree EncounterTree => (EncounterTree)graph;
	public StringLibrary StringLibrary => EncounterTree.StringLibrary;

	protected virtual void OnExit()
	{
	}

	protected virtual void OnPause()
	{
	}

	protected virtual void OnEnter(Agent a_agent, IBlackboard a_blackboard, List<IBlackboard> a_nestedBlackboards)
	{
	}

	protected virtual void OnInit()
	{
	}

	public void Init()
	{
		OnInit();
	}

	protected sealed override Status OnExecute(Agent a_agent, IBlackboard a_blackboard, List<IBlackboard> a_nestedBlackboards)
	{
		OnEnter(a_agent, a_blackboard, a_nestedBlackboards);

		// Returns the status as it stands after OnEnter; this class never changes it itself.
		return status;
	}

	/// <summary>
	/// Reset the node to be re-executed again.
	/// </summary>
	protected sealed override void OnReset()
	{
		OnExit();
	}

	/// <summary>
	/// The graph (behaviour) was paused. Forward that.
	/// </summary>
	public sealed override void OnGraphPaused()
	{
		OnPause();
	}
}
