using System;
using UnityEngine;

/// <summary>
/// Shared logic of the health goals: the source's health is taken when the fight starts and each
/// hit on it is measured against that. Once the health falls below m_healthRatio of the starting
/// health the goal fails (keep your health) or is met (bring its health down), as m_mode says.
/// </summary>
[Serializable]
public abstract class CombatObjectiveHealth : CombatObjective
{
    public enum CompleteMode
    {
        FailureBelowRatio,
        SuccessBelowRatio
    }

    [SerializeField]
    public CompleteMode m_mode;

    [SerializeField]
    public float m_healthRatio = 0.5f;

    [NonSerialized]
    protected float m_startingHealth;

    /// <summary>
    /// Whose health the goal is about, for the summary.
    /// </summary>
    public abstract string SourceName { get; }

    public override string Summary
    {
        get
        {
            int percent = Mathf.RoundToInt(m_healthRatio * 100.0f);
            switch (m_mode)
            {
                case CompleteMode.FailureBelowRatio:
                    return SourceName + " keeps " + percent + "% of health";
                case CompleteMode.SuccessBelowRatio:
                    return SourceName + " brought below " + percent + "% of health";
            }

            return String.Empty;
        }
    }

    public override string SuccessVarName
    {
        get { return SourceName + " Health Success"; }
    }

    /// <summary>
    /// Hooked to the source's damage: checks the health left against the starting health.
    /// </summary>
    protected void OnDamaged(Destroyable a_destroyable, Destroyable.Damage a_damage)
    {
        if (m_combatEncounter == null)
        {
            return;
        }

        if (a_destroyable.CurrentHealth >= m_startingHealth * m_healthRatio)
        {
            return;
        }

        // Only the first crossing counts
        a_destroyable.OnDamaged -= OnDamaged;

        bool success = m_mode == CompleteMode.SuccessBelowRatio;
        CombatEncounter.CompleteContext context = new CombatEncounter.CompleteContext() { Success = success, FinalObject = a_destroyable.gameObject };
        if (success)
        {
            Complete(context);
        }
        else
        {
            Fail(context);
        }
    }

    protected override void OnInit(Action a_callback)
    {
        // Until the health falls, a goal to keep it reads met and a goal to bring it down not
        SuccessVar.value = m_mode == CompleteMode.FailureBelowRatio;

        if (a_callback != null)
        {
            a_callback();
        }
    }
}
