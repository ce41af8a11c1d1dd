using System;
using NodeCanvas.Framework;
using UnityEngine;

/// <summary>
/// The health a companion keeps between combats, kept between zero and the companion's max
/// health.
/// </summary>
public class CompanionHealthStat : FloatStat
{
    /// <summary>
    /// Clamps to 0..max health; without companion stats beside it only the lower bound applies.
    /// </summary>
    protected override float GetFinalValue(float a_diff)
    {
        float value = Mathf.Max(0f, Value + a_diff);
        CompanionStats stats = GetComponent<CompanionStats>();
        if (stats != null)
        {
            value = Mathf.Min(value, (float)stats.MaxHealth.Get());
        }
        return value;
    }

    protected override void TriggerModifyEvent(StatModification<float> a_mod, Action<Agent> a_callback)
    {
        a_callback(Agent.Make(a_mod));
    }

    protected override void TriggerModifiedEvent(StatModification<float> a_mod, Action<Agent> a_callback)
    {
        a_callback(Agent.Make(a_mod));
    }

    protected override void TriggerSimpleEvent(StatModification<float> a_mod, Action<Agent> a_callback)
    {
        a_callback(Agent.Make(a_mod));
    }
}
