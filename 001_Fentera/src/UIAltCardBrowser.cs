/*
 * Exposes the left and right selectables of an alternate-card browser; Set ignores the browser it
 * is given and only calls SetAutoHide(false) on the transition.
 */
using UnityEngine;

public class UIAltCardBrowser : MonoBehaviour
{
    [SerializeField]
    Transition m_transition;

    [SerializeField]
    UISelectable m_left;

    [SerializeField]
    UISelectable m_right;

    public UISelectable Left { get { return m_left; } }

    public UISelectable Right { get { return m_right; } }

    public void Set(AltCardBrowser a_browser)
    {
        m_transition.SetAutoHide(false);
    }
}
