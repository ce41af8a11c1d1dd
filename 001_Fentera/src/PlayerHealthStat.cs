using System;
using NodeCanvas.Framework;
using UnityEngine;

/// <summary>
/// The player's current health, kept between zero and the player's max health.
/// </summary>
public class PlayerHealthStat : FloatStat
{
    /// <summary>
    /// Clamps to 0..max health; without a player (or its max health stat) only the lower bound
    /// applies. Example: 8 health, max 10 and a diff of +5 gives 10.
    /// </summary>
    protected override float GetFinalValue(float a_diff)
    {
        float value = Mathf.Max(0f, Value + a_diff);
        Player player = Player.Instance;
        if (player != null && player.MaxHealth != null)
        {
            value = Mathf.Min(value, (float)player.MaxHealth.Get());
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
