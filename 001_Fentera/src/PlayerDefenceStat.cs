using System;
using NodeCanvas.Framework;

/// <summary>
/// One of the player's defence values: a piece of equipment (armour, helm, shield, rings) or their
/// total. Pieces may go negative; Player keeps the total from the pieces.
/// </summary>
public abstract class PlayerDefenceStat : ModifiableFloatStat
{
    /// <summary>
    /// The global string naming a defence type, keyed "Defence" plus the type, e.g. "DefenceHelm".
    /// </summary>
    public static IStringLibraryReader GetDefenceTypeName(DefenceType a_defenceType)
    {
        return new StringLink("Defence" + a_defenceType);
    }

    /// <summary>
    /// Moves the offset with no callback and no source.
    /// </summary>
    public void SetOffset(float a_value)
    {
        SetOffset(a_value, null, null);
    }

    protected override ModifiableFloat GetFinalValue(ModifiableFloat a_diff)
    {
        return (ModifiableFloat)((float)Value + (float)a_diff);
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
