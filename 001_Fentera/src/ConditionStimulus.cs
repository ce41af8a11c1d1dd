/*
 * Condition that passes when the context actor's active stimulus is an instance of a type named in
 * the inspector, subclasses included.
 */
using System;
using UnityEngine;

public class ConditionStimulus : Condition
{
    [SerializeField] private BehaviourUtils.Context m_context;
    [SerializeField] private string m_stimulusTypeName;
    /// <summary>
    /// Resolved once in Awake; stays null when the name is empty or Type.GetType finds nothing, and
    /// Check then fails.
    /// </summary>
    private Type m_stimulusType;

    public override Stimulus.Mode StimulusMode
    {
        get { return Stimulus.Mode.Exclusive; }
    }

    private void Awake()
    {
        if (!string.IsNullOrEmpty(m_stimulusTypeName))
        {
            Type l_type = Type.GetType(m_stimulusTypeName);
            m_stimulusType = l_type;
        }
    }

    public override bool Check()
    {
        Actor l_agent = this.GetContextActor(m_context);
        if (l_agent == null)
        {
            return false;
        }

        Stimulus l_stimulus = l_agent.ActiveStimulus;
        if (l_stimulus == null)
        {
            return false;
        }

        return m_stimulusType != null && m_stimulusType.IsAssignableFrom(l_stimulus.GetType());
    }
}
