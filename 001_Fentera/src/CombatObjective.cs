using System;
using System.Collections.Generic;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

/// <summary>
/// One goal of a fight, set up on a combat task. The task prepares it before the level loads, the
/// encounter inits it when the fight begins, and it reports back to the encounter with Complete or
/// Fail; its result is written to the blackboard variable named by SuccessVarName.
/// </summary>
[Serializable]
public abstract class CombatObjective : ICardHolder
{
    [SerializeField]
    public BBParameter<bool> m_successVar = new BBParameter<bool>();

    [NonSerialized]
    protected CombatEncounter m_combatEncounter;

    /// <summary>
    /// One line describing the goal, for the task's summary.
    /// </summary>
    public virtual string Summary
    {
        get
        {
            NameAttribute nameAttribute = (NameAttribute)Attribute.GetCustomAttribute(GetType(), typeof(NameAttribute));
            return nameAttribute != null ? nameAttribute.name : GetType().Name;
        }
    }

    /// <summary>
    /// The blackboard variable that receives the result when the parameter is not bound to one.
    /// </summary>
    public virtual string SuccessVarName
    {
        get { return "Objective Success"; }
    }

    public BBParameter<bool> SuccessVar
    {
        get { return m_successVar; }
    }

    /// <summary>
    /// Binds the objective's blackboard parameters, the success variable included.
    /// </summary>
    public void UpdateBBFields(IBlackboard a_blackboard, List<IBlackboard> a_nestedBlackboards)
    {
        if (m_successVar == null)
        {
            m_successVar = new BBParameter<bool>();
        }

        if (string.IsNullOrEmpty(m_successVar.name))
        {
            m_successVar.name = SuccessVarName;
        }

        BBParameter.SetBBFields(this, a_blackboard, a_nestedBlackboards);
    }

    /// <summary>
    /// Runs before the level loads; a_callback is called once the objective is ready.
    /// </summary>
    public void Prepare(Action a_callback)
    {
        OnPrepare(a_callback);
    }

    /// <summary>
    /// Starts following the fight of a_combatEncounter; a_callback is called once set up.
    /// </summary>
    public void Init(CombatEncounter a_combatEncounter, Action a_callback)
    {
        m_combatEncounter = a_combatEncounter;
        Setup(a_callback);
    }

    /// <summary>
    /// The fight is over: the objective stops listening.
    /// </summary>
    public virtual void OnExitCombat()
    {
        if (m_combatEncounter != null)
        {
            OnFinished();
            m_combatEncounter = null;
        }
    }

    public virtual IEnumerable<Card> GetCards()
    {
        yield break;
    }

    protected virtual void OnPrepare(Action a_callback)
    {
        if (a_callback != null)
        {
            a_callback();
        }
    }

    protected virtual void Setup(Action a_callback)
    {
        OnInit(a_callback);
    }

    protected virtual void OnInit(Action a_callback)
    {
        if (a_callback != null)
        {
            a_callback();
        }
    }

    protected virtual void OnFinished()
    {
    }

    protected void Complete(CombatEncounter.CompleteContext a_context)
    {
        m_successVar.value = true;

        if (m_combatEncounter != null)
        {
            m_combatEncounter.ObjectiveComplete(this, a_context);
        }
    }

    protected void Fail(CombatEncounter.CompleteContext a_context)
    {
        m_successVar.value = false;

        if (m_combatEncounter != null)
        {
            m_combatEncounter.ObjectiveFailed(this, a_context);
        }
    }
}
