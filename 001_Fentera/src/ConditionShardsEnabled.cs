/*
 * Condition that passes while ShardManager.DISABLE_SHARDS is false. The possibility check runs the
 * same test, so both always agree.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

/// \ingroup editor_nodecanvas_conditionTasks
[Name("Shards Feature Enabled")]
public class ConditionShardsEnabled : ConditionTask
{
	protected override string info
	{
		get
		{
			return "Is the shard feature enabled?";
		}
	}

	protected override bool OnCheck()
	{
		return !ShardManager.DISABLE_SHARDS;
	}

	protected override bool OnCheckPossibility()
	{
		return OnCheck();
	}
}
