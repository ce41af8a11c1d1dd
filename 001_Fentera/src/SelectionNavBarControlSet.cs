/*
 * Holds one set of the selection nav bar's controls and lists them in a fixed order. On Awake it
 * registers them with this object's selectable group and tags the move control.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectionNavBarControlSet : NavBarControlSet
{
    [SerializeField]
    private NavBarButton m_confirmButton;

    [SerializeField]
    private NavBarButton m_cancelButton;

    [SerializeField]
    private NavBarSimpleControl m_moveSimpleControl;

    [SerializeField]
    private NavBarButton m_f1Button;

    [SerializeField]
    private NavBarButton m_f2Button;

    [SerializeField]
    private NavBarButton m_f3Button;

    public NavBarButton ConfirmButton
    {
        get { return m_confirmButton; }
    }

    public NavBarButton CancelButton
    {
        get { return m_cancelButton; }
    }

    public NavBarSimpleControl MoveSimpleControl
    {
        get { return m_moveSimpleControl; }
    }

    public NavBarButton F1Button
    {
        get { return m_f1Button; }
    }

    public NavBarButton F2Button
    {
        get { return m_f2Button; }
    }

    public NavBarButton F3Button
    {
        get { return m_f3Button; }
    }

    /// <summary>
    /// The order is confirm, cancel, move, F1, F2, F3. The move control is optional and left out
    /// when unassigned, while the rest are yielded as they are.
    /// </summary>
    public override IEnumerable<NavBarControl> AllControls
    {
        get
        {
            yield return ConfirmButton;
            yield return CancelButton;

            if (MoveSimpleControl != null)
            {
                yield return m_moveSimpleControl;
            }

            yield return F1Button;
            yield return F2Button;
            yield return F3Button;
        }
    }

    /// <summary>
    /// Controls are added to the group in AllControls order, and only those carrying a UISelectable
    /// are added. With no group on this object, nothing is registered.
    /// </summary>
    private void Awake()
    {
        // Hook up the selectable list to the navbar items
        UISelectableGroup selectableGroup = GetComponent<UISelectableGroup>();
        if (selectableGroup != null)
        {
            foreach (NavBarControl control in AllControls)
            {
                UISelectable uiSelectable = control.GetComponent<UISelectable>();
                if (uiSelectable != null)
                {
                    selectableGroup.Add(uiSelectable);
                }
            }
        }

        // NavBarSimpleControl passes its current tag to SetText, so setting the tag here keeps
        // navbar_move in place for highlight lookups and ToggleNavBarEffect.
        if (m_moveSimpleControl != null)
        {
            m_moveSimpleControl.Tag = NavBarControl.NavElementTag.navbar_move;
        }
    }
}
