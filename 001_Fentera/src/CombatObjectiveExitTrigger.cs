using System;
using ParadoxNotion.Design;
using UnityEngine;

/// <summary>
/// Succeeds when the player has gone through the level's exit trigger. The trigger is the one the
/// level announces when it starts; until then CompletionTrigger is null.
/// </summary>
[Name("Exit Trigger")]
[Serializable]
public class CombatObjectiveExitTrigger : CombatObjective
{
    [NonSerialized]
    private ExitTrigger m_completionTrigger;

    public ExitTrigger CompletionTrigger
    {
        get { return m_completionTrigger; }
    }

    public override string Summary
    {
        get { return "Player reaches the exit"; }
    }

    public override string SuccessVarName
    {
        get { return "Exit Trigger Success"; }
    }

    protected override void OnPrepare(Action a_callback)
    {
        m_completionTrigger = null;
        ExitTrigger.OnTriggerExitEnabled += OnTriggerExitEnabled;

        base.OnPrepare(a_callback);
    }

    protected override void OnInit(Action a_callback)
    {
        // A level that started before the fight was set up has announced its trigger already
        if (m_completionTrigger == null)
        {
            ExitTrigger trigger = UnityEngine.Object.FindObjectOfType<ExitTrigger>();
            if (trigger != null)
            {
                OnTriggerExitEnabled(trigger);
            }
        }

        base.OnInit(a_callback);
    }

    protected override void OnFinished()
    {
        ExitTrigger.OnTriggerExitEnabled -= OnTriggerExitEnabled;

        if (m_completionTrigger != null)
        {
            m_completionTrigger.OnComplete -= OnExitComplete;
        }
    }

    private void OnTriggerExitEnabled(ExitTrigger a_exitTrigger)
    {
        if (m_completionTrigger != null)
        {
            m_completionTrigger.OnComplete -= OnExitComplete;
        }

        m_completionTrigger = a_exitTrigger;
        m_completionTrigger.OnComplete += OnExitComplete;
    }

    private void OnExitComplete(ExitTrigger a_exitTrigger)
    {
        PlayerController playerController = PlayerController.Instance;
        CombatEncounter.CompleteContext context = new CombatEncounter.CompleteContext()
        {
            Success = true,
            FinalObject = playerController != null ? playerController.gameObject : null
        };
        Complete(context);
    }
}
