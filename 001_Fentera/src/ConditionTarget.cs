/*
 * Condition that passes when the context object exists and, if m_checkIfPlayer is set, is the
 * PlayerController's GameObject.
 */
using UnityEngine;

public class ConditionTarget : Condition
{
    [SerializeField] private BehaviourUtils.Context m_context;
    [SerializeField] private bool m_checkIfPlayer;

    public override bool Check()
    {
        GameObject l_gameObject = this.GetContext(m_context);
        // ReferenceEquals skips Unity's null overload, so a destroyed but still referenced object
        // counts as present.
        if (ReferenceEquals(l_gameObject, null))
        {
            return false;
        }

        if (m_checkIfPlayer)
        {
            PlayerController l_controller = PlayerController.Instance;
            if (ReferenceEquals(l_controller, null))
            {
                return false;
            }

            return ReferenceEquals(l_gameObject, l_controller.gameObject);
        }

        return true;
    }
}
