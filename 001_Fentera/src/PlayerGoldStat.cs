using System;
using NodeCanvas.Framework;
using UnityEngine;

/// <summary>
/// The player's gold, spent in shops and taken by thieves.
/// </summary>
public class PlayerGoldStat : IntStat
{
    /// <summary>
    /// The value never drops below zero: spending more than there is leaves 0.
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
