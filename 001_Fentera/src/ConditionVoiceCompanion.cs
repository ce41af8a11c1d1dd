/*
 * Voice condition that passes when the single param is the Companion found on this object or a
 * parent.
 */
using UnityEngine;

public class ConditionVoiceCompanion : Condition
{
    public override bool Check()
    {
        object[] l_params = Voice.Instance.ActiveParams;
        if (l_params == null || l_params.Length != 1)
        {
            return false;
        }

        Companion l_companion = l_params[0] as Companion;
        if (ReferenceEquals(l_companion, null))
        {
            return false;
        }

        // GetComponentInParent also checks this object itself before its parents.
        Companion l_parentCompanion = this.GetComponentInParent<Companion>();
        if (ReferenceEquals(l_parentCompanion, null))
        {
            return false;
        }

        return ReferenceEquals(l_parentCompanion, l_companion);
    }
}
