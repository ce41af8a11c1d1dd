/*
 * A NodeCanvas action that copies one StringLink parameter into another and ends at once. Its
 * editor validation reports either parameter when it is unset.
 */
using System;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("✫ Blackboard")]
[Name("Set String Link")]
public class SetStringLinkTask : ActionTask
{

    /// <summary>
    /// The destination must be a blackboard variable, so the copy in OnExecute writes to the
    /// blackboard.
    /// </summary>
    [BlackboardOnly]
    public BBParameter<StringLink> m_target = new BBParameter<StringLink>();
    public BBParameter<StringLink> m_value = new BBParameter<StringLink>();

    protected override string info
    {
        get
        {
            return m_target + " = " + m_value;
        }
    }

    protected override void OnExecute()
    {
        m_target.value = m_value.value;
        EndAction();
    }

    public override string Validate ()
    {
        string error = base.Validate ();
        // A parameter counts as missing in three cases: the parameter is null, it holds a direct
        // value that is null, or it is bound to the blackboard but set to none.
        if (m_target == null || (!m_target.useBlackboard && m_target.value == null) || (m_target.useBlackboard && m_target.isNone))
        {
            // Every error after the first is put on a new line with a tab, so each reads as its
            // own entry.
            error += (string.IsNullOrEmpty (error) ? "" : "\n\t") + name + ((node == null) ? "" : "Node " + node.ID) + " SetStringLinkTask m_target is null or isNone!";
        }
        if (m_value == null || (!m_value.useBlackboard && m_value.value == null) || (m_value.useBlackboard && m_value.isNone))
        {
            error += (string.IsNullOrEmpty (error) ? "" : "\n\t") + name + ((node == null) ? "" : "Node " + node.ID) + " SetStringLinkTask m_value is null or isNone!";
        }
        return error;
    }
}
