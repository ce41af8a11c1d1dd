using System;
using NodeCanvas.Framework;
using UnityEngine;

/// <summary>
/// A companion's maximum health; cards add offsets and multipliers on top of its base. When it
/// drops, the companion's health drops with it.
/// </summary>
public class CompanionMaxHealthStat : ModifiableFloatStat
{
    /// <summary>
    /// Max health never drops below zero.
    /// </summary>
    protected override ModifiableFloat GetFinalValue(ModifiableFloat a_diff)
    {
        return (ModifiableFloat)Mathf.Max(0f, (float)Value + (float)a_diff);
    }

    protected override void OnChanged()
    {
        CompanionStats stats = GetComponent<CompanionStats>();
        if (stats != null)
        {
            float max = (float)Get();
            if (stats.Health.Get() > max)
            {
                stats.Health.Init(max);
            }
        }
    }

    protected override void TriggerModifyEvent(StatModification<ModifiableFloat> a_mod, Action<Agent> a_callback)
    {
        a_callback(Agent.Make(a_mod));
    }

    protected override void TriggerModifiedEvent(StatModification<ModifiableFloat> a_mod, Action<Agent> a_callback)
    {
        a_callback(Agent.Make(a_mod));
    }

    protected override void TriggerSimpleEvent(StatModification<ModifiableFloat> a_mod, Action<Agent> a_callback)
    {
        a_callback(Agent.Make(a_mod));
    }

    protected override void TriggerFloatEvent(StatModification<float> a_mod, Action<Agent> a_callback)
    {
        a_callback(Agent.Make(a_mod));
    }
}
