using System;
using UnityEngine;
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using System.Collections.Generic;


/// <summary>
/// Abstract condition node for nodes using ConditionTasks (Selector, NestedEncounter, Filter, Page)
/// </summary>
public abstract class ConditionNode : ETNode, ITaskHolder
{
    public override int maxOutConnections
    {
        // -1 means no limit on outgoing connections.
        get { return -1; } //infinite
    }

    /// <summary>
    /// Index i of this list is the condition for out-connection i.
    /// </summary>
    public abstract List<ConditionTask> Conditions { get; }

    protected virtual void OnConditionSuccess( int a_index )
    {
        status = Status.Success;
        EncounterTree.Continue( a_index );
    }

    /// <summary>
    /// Returns the first out-connection whose condition is null or passes, so a null condition acts
    /// as an unconditional fallback. Connections beyond the condition count are never chosen.
    /// </summary>
    public int GetOutConnectionIndex( Agent a_agent, IBlackboard a_blackboard, List<IBlackboard> a_nestedBlackboards )
    {
        for( int i = 0; i < outConnections.Count; i++ )
        {
            if( i < Conditions.Count )
            {
                if( Conditions[i] == null || Conditions[i].CheckCondition( a_agent, a_blackboard, a_nestedBlackboards ) )
                {
                    return i; //JunctionNode is only connected to one Condition finds it
                }
            }
        }

        // A result of -1 means no branch was chosen and is passed to EncounterTree as is.
        return -1; //Node was disconnected or invalid OR this is the Filter type and no connection was found
    }

    /// <summary>
    /// Flattens every non-null condition followed by its sub-tasks; null slots are skipped.
    /// </summary>
    public IEnumerable<Task> Tasks
    {
        get
        {
            for( int i = 0; i < Conditions.Count; i++ )
            {
                ConditionTask condition = Conditions[i];
                if( condition != null )
                {
                    yield return condition;
                    foreach( Task task in Task.GetTasks( condition ) )
                    {
                        yield return task;
                    }
                }
            }
        }
    }
}
