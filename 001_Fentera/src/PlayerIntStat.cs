using System;
using NodeCanvas.Framework;
using UnityEngine;

/// <summary>
/// Base of the player's whole-number stats (gold, food, fame): the value never drops below zero,
/// and each stage of a change goes straight on to the next.
/// </summary>
public abstract class PlayerIntStat : IntStat
{
    /// <summary>
    /// Spending more than there is leaves 0.
    /// </summary>
    protected override int GetFinalValue(int a_diff)
    {
        return Mathf.Max(0, Value + a_diff);
    }

    protected override void TriggerModifyEvent(StatModification<int> a_mod, Action<Agent> a_callback)
    {
        a_callback(Agent.Make(a_mod));
    }

    protected override void TriggerModifiedEvent(StatModification<int> a_mod, Action<Agent> a_callback)
    {
        a_callback(Agent.Make(a_mod));
    }

    protected override void TriggerSimpleEvent(StatModification<int> a_mod, Action<Agent> a_callback)
    {
        a_callback(Agent.Make(a_mod));
    }
}
