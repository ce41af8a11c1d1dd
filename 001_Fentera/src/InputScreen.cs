/*
 * Shows a screen that waits for one click on its selectable and then runs a continue action. Show
 * stores the action and activates the object. If the group can be made current, Show also locks
 * the group and its hovered object so focus stays here. The click undoes this and runs the action.
 */
using System;
using UnityEngine;

public class InputScreen : MonoBehaviour
{
    [SerializeField]
    private UISelectable m_selectable = null;

    private System.Action m_continueAction = null;

    private UISelectableGroup SelectableGroup
    {
        get { return GetComponent<UISelectableGroup>(); }
    }

    private void Start()
    {
        // The selectable's select action is wired in Start, so it is set before any click reaches
        // OnClick.
        m_selectable.SelectAction = (s) => OnClick();
    }

    public void Show(System.Action a_continueAction)
    {
        m_continueAction = a_continueAction;
        gameObject.SetActive(true);

        m_selectable.IsSelectable = true;
        if (UISelection.TrySetGroup(SelectableGroup, SelectableGroup.DefaultSelectable, true))
        {
            UISelection.LockGroup(SelectableGroup, null);
            UISelection.LockHoveredObject(SelectableGroup);
        }
    }

    private void OnClick()
    {
        m_selectable.IsSelectable = false;
        if (UISelection.TryClearHover(SelectableGroup))
        {
            UISelection.UnlockGroup(SelectableGroup);
            UISelection.UnlockHoveredObject(SelectableGroup);
        }

        // No null check is made here, so Show must have stored a non-null action before the click.
        m_continueAction();
    }
}
