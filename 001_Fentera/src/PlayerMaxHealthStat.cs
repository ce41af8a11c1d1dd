using System;
using NodeCanvas.Framework;
using UnityEngine;

/// <summary>
/// The player's maximum health. Its base comes from the challenge and is saved with the run;
/// cards add offsets and multipliers on top.
/// </summary>
public class PlayerMaxHealthStat : ModifiableFloatStat
{
    /// <summary>
    /// Max health never drops below zero.
    /// </summary>
    protected override ModifiableFloat GetFinalValue(ModifiableFloat a_diff)
    {
        return (ModifiableFloat)Mathf.Max(0f, (float)Value + (float)a_diff);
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
