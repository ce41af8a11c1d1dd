/*
 * Condition that passes when the current profile's token owner ids contain this TokenOwner's Id; a
 * missing token owner, profile manager or profile fails it.
 */
using UnityEngine;

public class ConditionToken : Condition
{
    [SerializeField] private TokenOwner m_tokenOwner;

    public override bool Check()
    {
        if (m_tokenOwner == null)
        {
            return false;
        }

        ProfileManager l_profileManager = ProfileManager.Instance;
        if (l_profileManager != null)
        {
            return l_profileManager.Profile != null && l_profileManager.Profile.TokenOwners.Contains(m_tokenOwner.Id);
        }

        return false;
    }
}
