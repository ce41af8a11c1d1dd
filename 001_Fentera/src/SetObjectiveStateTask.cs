/*
 * Sets the channel's current objective to a chosen state. It does nothing when the channel or its
 * current objective is missing, and then ends.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Challenge/Objectives")]
[Name("Set Objective State")]
public class SetObjectiveStateTask : ActionTask
{
    /// <summary>
    /// A plain serialized field, so the state is fixed on the task rather than bound to the
    /// blackboard like the channel.
    /// </summary>
    [SerializeField, HideInInspector]
    public ObjectiveChannel.Objective.StateType m_state;

    [SerializeField, HideInInspector]
    public BBParameter<ObjectiveChannel> m_channel = new BBParameter<ObjectiveChannel>();

    public SetObjectiveStateTask() {
    }

    protected override string info {
        get {
            return "Objective: Set " + m_channel + " to " + m_state;
        }
    }

    protected override void OnExecute() {
        if (m_channel.value != null) {
            // Only the objective that is current when the task executes is changed.
            ObjectiveChannel.Objective objective = m_channel.value.CurrentObjective;
            if (objective != null) {
                objective.SetState(m_state);
            }
        }
        EndAction();
    }
}
