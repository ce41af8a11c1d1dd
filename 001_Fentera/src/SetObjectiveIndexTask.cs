/*
 * Moves an objective channel from the blackboard to a given index and then ends the action
 * immediately.
 */
using System;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Challenge/Objectives")]
[Name("Set Objective Index")]
public class SetObjectiveIndexTask : ActionTask
{
    [SerializeField, HideInInspector]
    public BBParameter<ObjectiveChannel> m_channel = new BBParameter<ObjectiveChannel>();

    [SerializeField, HideInInspector]
    public BBParameter<int> m_targetIndex = new BBParameter<int>();

    public SetObjectiveIndexTask() {
    }

    protected override string info {
        get {
            return "Objective: Set " + m_channel + " index to " + m_targetIndex;
        }
    }

    protected override void OnExecute() {
        // With no channel bound, the call is skipped but the action still ends, so the graph
        // proceeds.
        if (m_channel.value != null) {
            // No range check on the index happens in this task.
            m_channel.value.SetIndex(m_targetIndex.value);
        }
        EndAction();
    }
}
