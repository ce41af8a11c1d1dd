/*
 * Voice condition that passes when the single param's creature type shares a flag with
 * m_creatureTypes.
 */
using UnityEngine;

public class ConditionVoiceParamCreatureType : Condition
{
    [SerializeField, EnumFlag] private CreatureType m_creatureTypes;

    public override bool Check()
    {
        object[] l_params = Voice.Instance.ActiveParams;
        if (l_params == null || l_params.Length != 1)
        {
            return false;
        }

        // Unboxes directly, so a param of an incompatible type throws instead of failing.
        CreatureType l_creatureType = (CreatureType)l_params[0];
        return (l_creatureType & m_creatureTypes) != 0;
    }
}
