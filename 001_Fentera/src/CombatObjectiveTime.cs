/*
 * Ties an objective to the encounter's duration. When the duration-elapsed event fires, the
 * objective either completes or fails, depending on m_mode.
 */
using ParadoxNotion.Design;
using System;
using UnityEngine;

[Name("Time")]
public class CombatObjectiveTime : CombatObjective
{
    public enum CompleteMode
    {
        SuccessOnElapsed,
        FailureOnElapsed
    }

    [SerializeField]
    public CompleteMode m_mode;

    public override string Summary
    {
        get
        {
            switch (m_mode)
            {
                case CompleteMode.SuccessOnElapsed:
                    return "Survive for duration";
                case CompleteMode.FailureOnElapsed:
                    return "Complete before duration";
            }

            // Any mode not listed above gives an empty summary.
            return String.Empty;
        }
    }

    public override string SuccessVarName
    {
        get { return "Time Objective Success"; }
    }

    protected override void OnInit(Action a_callback)
    {
        // Success starts as the opposite of the end result. So SuccessOnElapsed reads false until
        // time runs out, and FailureOnElapsed reads true until it fails.
        SuccessVar.value = !GetSuccess(m_mode);

        m_combatEncounter.OnDurationElapsedEvent += OnDurationElapsed;

        if (a_callback != null)
        {
            a_callback();
        }
    }

    private void OnDurationElapsed(CombatEncounter a_combatEncounter)
    {
        // Unsubscribes first so the handler runs only once for each subscription.
        a_combatEncounter.OnDurationElapsedEvent -= OnDurationElapsed;

        CombatEncounter.CompleteContext context = new CombatEncounter.CompleteContext() { Success = GetSuccess(m_mode), };

        if (context.Success)
        {
            Complete(context);
        }
        else
        {
            Fail(context);
        }
    }

    private bool GetSuccess(CompleteMode a_mode)
    {
        switch (a_mode)
        {
            case CompleteMode.SuccessOnElapsed:
                return true;
            case CompleteMode.FailureOnElapsed:
                return false;
        }

        // Any value outside the two listed modes counts as failure.
        return false;
    }
}
