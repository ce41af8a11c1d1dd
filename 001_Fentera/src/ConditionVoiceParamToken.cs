/*
 * Voice condition that passes when the single param is a TokenOwner whose Id equals m_tokenId,
 * compared ordinally.
 */
using UnityEngine;

public class ConditionVoiceParamToken : Condition
{
    [SerializeField] private string m_tokenId;

    public override bool Check()
    {
        object[] l_params = Voice.Instance.ActiveParams;
        if (l_params == null || l_params.Length != 1)
        {
            return false;
        }

        TokenOwner l_tokenOwner = l_params[0] as TokenOwner;
        if (l_tokenOwner == null)
        {
            return false;
        }

        return l_tokenOwner.Id == m_tokenId;
    }
}
