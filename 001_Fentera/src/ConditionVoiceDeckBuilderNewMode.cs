/*
 * Voice condition that passes when the single param is a DeckBuilderMode of the kind chosen by
 * m_mode.
 */
using System;
using UnityEngine;

public class ConditionVoiceDeckBuilderNewMode : Condition
{
    /// <summary>
    /// Each name selects one DeckBuilderMode subclass in Check.
    /// </summary>
    public enum Mode
    {
        Encounters,
        Equipment,
        Companion,
        Loadout,
    }

    [SerializeField] private Mode m_mode;

    public override bool Check()
    {
        object[] l_params = Voice.Instance.ActiveParams;
        if (l_params == null || l_params.Length != 1)
        {
            return false;
        }

        DeckBuilderMode l_deckBuilderMode = l_params[0] as DeckBuilderMode;
        if (l_deckBuilderMode == null)
        {
            return false;
        }

        switch (m_mode)
        {
            case Mode.Encounters:
                // `is` also accepts subclasses of the tested mode type.
                return l_deckBuilderMode is EncounterDeckBuilderMode;
            case Mode.Equipment:
                return l_deckBuilderMode is EquipmentDeckBuilderMode;
            case Mode.Companion:
                return l_deckBuilderMode is CompanionDeckBuilderMode;
            case Mode.Loadout:
                return l_deckBuilderMode is LoadoutDeckBuilderMode;
            default:
                // An m_mode value outside the four names throws instead of failing.
                throw new NotSupportedException();
        }
    }
}
