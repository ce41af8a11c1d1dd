/*
 * Counts the player's counters and reflections during a combat encounter. Once the tally for the
 * chosen mode reaches m_num, it completes the objective with success. OnInit resets both tallies
 * and subscribes only to the player combat events the mode needs. Each event handler bumps its own
 * tally and re-runs Evaluate. OnFinished removes both handlers.
 */
using ParadoxNotion.Design;
using System;
using UnityEngine;

[Name("Player Counters or Reflections")]
public class CombatObjectivePlayerCounters : CombatObjective
{
    /// <summary>
    /// Picks which events are counted; CountersOrReflections adds both tallies together toward one
    /// target.
    /// </summary>
    public enum Mode
    {
        CountersOrReflections,
        Counters,
        Reflections
    }

    [SerializeField]
    public Mode m_mode;

    [SerializeField]
    public int m_num;


    private int m_countersUsed;
    private int m_reflectsUsed;

    public override string Summary
    {
        // The enum name is printed as is, so m_num 3 with Counters reads "Player does 3 Counters".
        get { return "Player does " + m_num + " " + m_mode; }
    }

    public override string SuccessVarName
    {
        get { return "Player Counters Success"; }
    }

    protected override void OnInit(Action a_callback)
    {
        PlayerController ctrl = PlayerController.Instance;
        // Tallies restart at zero on every init, so counts from an earlier run are not carried
        // into this one.
        m_countersUsed = 0;
        m_reflectsUsed = 0;

        switch (m_mode)
        {
            case Mode.CountersOrReflections:
                ctrl.Combat.OnCounterUsedEvent += OnCounterUsed;
                ctrl.Combat.OnReflectUsedEvent += OnReflectUsed;
                break;
            case Mode.Counters:
                ctrl.Combat.OnCounterUsedEvent += OnCounterUsed;
                break;
            case Mode.Reflections:                
                ctrl.Combat.OnReflectUsedEvent += OnReflectUsed;
                break;
        }

        if (a_callback != null)
        {
            a_callback();
        }
    }

    protected override void OnFinished()
    {
        PlayerController ctrl = PlayerController.Instance;

        // Both handlers are removed whatever the mode, which covers whichever of them OnInit
        // added.
        ctrl.Combat.OnCounterUsedEvent -= OnCounterUsed;
        ctrl.Combat.OnReflectUsedEvent -= OnReflectUsed;
    }

    private void OnCounterUsed(PlayerCombatCounter a_counter)
    {
        m_countersUsed++;
        Evaluate();
    }

    private void OnReflectUsed(PlayerCombatReflect a_reflect)
    {
        m_reflectsUsed++;
        Evaluate();
    }

    private void Evaluate()
    {
        bool complete = false;

        switch (m_mode)
        {
            case Mode.CountersOrReflections:
                // Example: with m_num 3, two counters then one reflect give 2 + 1 = 3, so the
                // third event completes. With m_num 0 the first counted event completes, but
                // nothing completes before an event arrives.
                complete = (m_countersUsed + m_reflectsUsed >= m_num);
                break;
            case Mode.Counters:
                complete = (m_countersUsed >= m_num);
                break;
            case Mode.Reflections:
                complete = (m_reflectsUsed >= m_num);
                break;
        }

        if (complete)
        {
            CombatEncounter.CompleteContext context = new CombatEncounter.CompleteContext() { Success = true, };
            Complete(context);
        }
    }
}
