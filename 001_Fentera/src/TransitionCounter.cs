/*
 * Counts show requests against one Transition. Only the first show plays the auto-show and only
 * the hide that brings the count back to zero plays the auto-hide. Show returns that transition's
 * duration, or 0 when visibility does not change.
 */
using UnityEngine;

public class TransitionCounter : MonoBehaviour
{
    [SerializeField]
    Transition m_transition;

    int m_referenceCount;

    public float SetMenuShow()
    {
        return m_transition.SetMenuShow();
    }

    public float Show(bool a_tf)
    {
        float duration = 0.0f;

        if (a_tf)
        {
            if (m_referenceCount++ == 0)
            {
                duration = m_transition.SetAutoShow();
            }
        }
        else if (--m_referenceCount == 0)
        {
            duration = m_transition.SetAutoHide();
        }

        return duration;
    }
}
