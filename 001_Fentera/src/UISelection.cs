using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The selection of one SelectionCategory: the group that has focus, the selectable hovered in it,
/// and the locks that keep them in place. The static methods act on the selection of the object's
/// category and say whether they could.
/// </summary>
public class UISelection
{
    public delegate void SelectableDelegate(UISelection a_selection, UISelectable a_selectable);
    public delegate void GroupDelegate(UISelection a_selection, UISelectableGroup a_group);

    private UISelectableGroup m_selectedGroup;
    private UISelectable m_hoveredObject;
    private UISelectable m_lockedObject;

    private bool m_isLocked;
    private UISelectableGroup m_lockedGroup;
    private UISelectableGroup m_lockRoot;

    public event SelectableDelegate OnHoveredObjectChanged;
    public event SelectableDelegate OnObjectLocked;
    public event GroupDelegate OnGroupChanged;

    internal UISelection()
    {
    }

    public UISelectableGroup SelectedGroup
    {
        get { return m_selectedGroup; }
    }

    public UISelectable HoveredObject
    {
        get { return m_hoveredObject; }
    }

    /// <summary>
    /// The group the selection is locked to; null while unlocked or blocked.
    /// </summary>
    public UISelectableGroup LockedGroup
    {
        get { return m_isLocked ? m_lockedGroup : null; }
    }

    /// <summary>
    /// The hovered selectable the hover is locked on, or null.
    /// </summary>
    public UISelectable LockedObject
    {
        get { return m_lockedObject; }
    }

    /// <summary>
    /// True while a live group has focus.
    /// </summary>
    public bool IsValid
    {
        get { return m_selectedGroup != null && m_selectedGroup.isActiveAndEnabled; }
    }

    private static bool UsingController
    {
        get { return Fentera.InputManager.ActiveDeviceClass == InControl.InputDeviceClass.Controller; }
    }

    #region Static interface

    /// <summary>
    /// Gives the group focus. The hover goes to its last hovered or default selectable when forced or
    /// when a controller is in use; the mouse decides otherwise. Fails while the selection is locked
    /// elsewhere or the group cannot be selected.
    /// </summary>
    public static bool TrySetGroup(UISelectableGroup a_group, bool force = false)
    {
        return TrySetGroup(a_group, null, force);
    }

    /// <summary>
    /// Gives the group focus and hovers a_selectable, or the group's start selectable when it is
    /// null.
    /// </summary>
    public static bool TrySetGroup(UISelectableGroup a_group, UISelectable a_selectable, bool force = false)
    {
        if (a_group == null)
        {
            return false;
        }

        UISelection selection = UISelectionManager.GetSelection(a_group.SelectionCategory);
        if (!a_group.CanBeSelected || !selection.IsAllowed(a_group))
        {
            return false;
        }

        // A locked hover outside the group keeps the selection where it is.
        if (selection.m_lockedObject != null && !IsInGroup(selection.m_lockedObject, a_group))
        {
            return false;
        }

        selection.SetGroup(a_group);

        UISelectable target = a_selectable != null ? a_selectable : a_group.GetStartSelectable();
        if (a_selectable != null || force || UsingController)
        {
            if (target != null && target.CanHover)
            {
                selection.SetHovered(target);
            }
        }

        return true;
    }

    /// <summary>
    /// Hovers the selectable, moving focus to its group when needed.
    /// </summary>
    public static bool TryHover(UISelectable a_selectable)
    {
        if (a_selectable == null || !a_selectable.CanHover)
        {
            return false;
        }

        UISelection selection = a_selectable.Selection;
        if (selection.m_lockedObject != null && selection.m_lockedObject != a_selectable)
        {
            return false;
        }

        UISelectableGroup group = a_selectable.Group;
        if (group != null)
        {
            if (selection.m_selectedGroup == null || !group.IsWithin(selection.m_selectedGroup))
            {
                if (!group.CanBeSelected || !selection.IsAllowed(group))
                {
                    return false;
                }

                selection.SetGroup(group);
            }
        }
        else if (selection.m_isLocked && selection.m_lockedGroup == null)
        {
            return false;
        }

        selection.SetHovered(a_selectable);
        return true;
    }

    /// <summary>
    /// Clears the hover when it belongs to the object: the hovered selectable itself, a group it is
    /// in, or anything else of the category. True when nothing of the object is hovered afterwards.
    /// </summary>
    public static bool TryClearHover(IUISelectionObject a_object)
    {
        if (a_object == null)
        {
            return false;
        }

        UISelection selection = UISelectionManager.GetSelection(a_object.SelectionCategory);
        UISelectable hovered = selection.m_hoveredObject;
        if (hovered == null)
        {
            return true;
        }

        UISelectable selectable = a_object as UISelectable;
        if (!ReferenceEquals(selectable, null) && selectable != hovered)
        {
            return false;
        }

        UISelectableGroup group = a_object as UISelectableGroup;
        if (!ReferenceEquals(group, null) && !IsInGroup(hovered, group) && selection.m_selectedGroup != group)
        {
            return false;
        }

        selection.SetLockedObject(null);
        selection.SetHovered(null);
        return true;
    }

    /// <summary>
    /// Takes focus away from the object's group (or from whatever has it, for other objects),
    /// clearing the hover. Fails while locked to another group.
    /// </summary>
    public static bool TryClearGroup(IUISelectionObject a_object)
    {
        if (a_object == null)
        {
            return false;
        }

        UISelection selection = UISelectionManager.GetSelection(a_object.SelectionCategory);
        UISelectableGroup group = GetGroup(a_object);
        UISelectableGroup selected = selection.m_selectedGroup;

        if (selected == null)
        {
            return true;
        }

        if (group != null && !selected.IsWithin(group) && !group.IsWithin(selected))
        {
            return false;
        }

        if (selection.m_isLocked && (group == null || !selection.IsAllowed(group)))
        {
            return false;
        }

        selection.SetLockedObject(null);
        selection.SetHovered(null);
        selection.SetGroup(null);
        return true;
    }

    /// <summary>
    /// Locks focus to the object's group (the selected group for other objects). With a_root, the
    /// selection may still move anywhere within that group and the groups below it.
    /// </summary>
    public static void LockGroup(IUISelectionObject a_object, UISelectableGroup a_root = null)
    {
        if (a_object == null)
        {
            return;
        }

        UISelection selection = UISelectionManager.GetSelection(a_object.SelectionCategory);
        UISelectableGroup group = GetGroup(a_object);

        selection.m_isLocked = true;
        selection.m_lockedGroup = group != null ? group : selection.m_selectedGroup;
        selection.m_lockRoot = a_root;
    }

    /// <summary>
    /// Lifts the group lock, or a block, of the object's category.
    /// </summary>
    public static void UnlockGroup(IUISelectionObject a_object)
    {
        if (a_object == null)
        {
            return;
        }

        UISelection selection = UISelectionManager.GetSelection(a_object.SelectionCategory);
        selection.m_isLocked = false;
        selection.m_lockedGroup = null;
        selection.m_lockRoot = null;
    }

    /// <summary>
    /// Clears hover and focus of the object's category and locks it to nothing, so no group can take
    /// focus until UnlockGroup.
    /// </summary>
    public static void BlockSelection(IUISelectionObject a_object)
    {
        if (a_object == null)
        {
            return;
        }

        UISelection selection = UISelectionManager.GetSelection(a_object.SelectionCategory);
        selection.SetLockedObject(null);
        selection.SetHovered(null);
        selection.SetGroup(null);

        selection.m_isLocked = true;
        selection.m_lockedGroup = null;
        selection.m_lockRoot = null;
    }

    /// <summary>
    /// Locks the hover on the hovered selectable when it belongs to the object, so navigation and the
    /// mouse cannot move it.
    /// </summary>
    public static void LockHoveredObject(IUISelectionObject a_object)
    {
        if (a_object == null)
        {
            return;
        }

        UISelection selection = UISelectionManager.GetSelection(a_object.SelectionCategory);
        UISelectable hovered = selection.m_hoveredObject;
        if (hovered == null)
        {
            return;
        }

        UISelectable selectable = a_object as UISelectable;
        if (!ReferenceEquals(selectable, null) && selectable != hovered)
        {
            return;
        }

        UISelectableGroup group = a_object as UISelectableGroup;
        if (!ReferenceEquals(group, null) && !IsInGroup(hovered, group) && selection.m_selectedGroup != group)
        {
            return;
        }

        selection.SetLockedObject(hovered);
    }

    public static void UnlockHoveredObject(IUISelectionObject a_object)
    {
        if (a_object == null)
        {
            return;
        }

        UISelection selection = UISelectionManager.GetSelection(a_object.SelectionCategory);
        selection.SetLockedObject(null);
    }

    /// <summary>
    /// Selects the selectable: its select event fires, then the first select action of it or its
    /// groups. Fails when it cannot be selected or the selection is blocked or locked elsewhere.
    /// </summary>
    public static bool TrySelect(UISelectable a_selectable)
    {
        if (a_selectable == null)
        {
            return false;
        }

        if (!a_selectable.Selection.CanAct(a_selectable) || !a_selectable.CanSelect)
        {
            return false;
        }

        a_selectable.RaiseSelect();
        return true;
    }

    /// <summary>
    /// Cancels on the selectable: its cancel event fires, then the first cancel action of it or its
    /// groups.
    /// </summary>
    public static bool TryCancel(UISelectable a_selectable)
    {
        if (a_selectable == null)
        {
            return false;
        }

        if (!a_selectable.Selection.CanAct(a_selectable))
        {
            return false;
        }

        a_selectable.RaiseCancel();
        return true;
    }

    #endregion

    #region Navigation

    /// <summary>
    /// Moves the hover from a_from: along its link in that direction (skipping what cannot be
    /// hovered), else, when it has no links at all, to the nearest selectable of its group in that
    /// direction, else along the links of its group and the groups above.
    /// </summary>
    internal static void Navigate(UISelectable a_from, InputButton a_inputButton)
    {
        if (a_from == null)
        {
            return;
        }

        UISelection selection = a_from.Selection;
        if (selection.m_lockedObject != null && selection.m_lockedObject != a_from)
        {
            return;
        }

        Vector3 direction;
        if (!TryGetDirection(a_inputButton, out direction))
        {
            return;
        }

        UISelectable linked = GetLink(a_from, a_inputButton);
        if (linked != null)
        {
            for (int i = 0; i < 32 && linked != null && linked != a_from; i++)
            {
                if (linked.CanHover)
                {
                    Move(a_from, linked);
                    return;
                }

                linked = GetLink(linked, a_inputButton);
            }

            return;
        }

        bool hasLinks = a_from.selectOnUp != null || a_from.selectOnDown != null || a_from.selectOnLeft != null || a_from.selectOnRight != null;
        if (!hasLinks && a_from.Group != null)
        {
            UISelectable nearest = FindNearest(a_from, a_from.Group, direction);
            if (nearest != null)
            {
                Move(a_from, nearest);
                return;
            }
        }

        for (UISelectableGroup group = a_from.Group; group != null; group = group.Parent)
        {
            UISelectableGroup linkedGroup = group.GetLink(a_inputButton);
            for (int i = 0; i < 32 && linkedGroup != null && linkedGroup != group; i++)
            {
                if (linkedGroup.CanBeSelected && selection.IsAllowed(linkedGroup))
                {
                    UISelectable target = linkedGroup.GetStartSelectable();
                    if (target != null)
                    {
                        selection.SetGroup(linkedGroup);
                        Move(a_from, target);
                        return;
                    }
                }

                linkedGroup = linkedGroup.GetLink(a_inputButton);
            }
        }
    }

    private static void Move(UISelectable a_from, UISelectable a_to)
    {
        if (!TryHover(a_to))
        {
            return;
        }

        if (a_from != null && a_from != a_to)
        {
            a_from.RaiseChangeSelection(a_from, a_to);
        }
    }

    private static UISelectable GetLink(UISelectable a_selectable, InputButton a_inputButton)
    {
        switch (a_inputButton)
        {
            case InputButton.Up:
                return a_selectable.selectOnUp;
            case InputButton.Down:
                return a_selectable.selectOnDown;
            case InputButton.Left:
                return a_selectable.selectOnLeft;
            case InputButton.Right:
                return a_selectable.selectOnRight;
            default:
                return null;
        }
    }

    private static bool TryGetDirection(InputButton a_inputButton, out Vector3 a_direction)
    {
        switch (a_inputButton)
        {
            case InputButton.Up:
                a_direction = Vector3.up;
                return true;
            case InputButton.Down:
                a_direction = Vector3.down;
                return true;
            case InputButton.Left:
                a_direction = Vector3.left;
                return true;
            case InputButton.Right:
                a_direction = Vector3.right;
                return true;
            default:
                a_direction = Vector3.zero;
                return false;
        }
    }

    /// <summary>
    /// The hoverable selectable of the group closest to a_from within 60 degrees of the direction,
    /// favouring those straight ahead.
    /// </summary>
    private static UISelectable FindNearest(UISelectable a_from, UISelectableGroup a_group, Vector3 a_direction)
    {
        Vector3 origin = a_from.NavigationPosition;
        UISelectable best = null;
        float bestScore = float.MaxValue;

        List<UISelectable> selectables = a_group.Selectables;
        for (int i = 0; i < selectables.Count; i++)
        {
            UISelectable candidate = selectables[i];
            if (candidate == null || candidate == a_from || candidate.IsFallthrough || !candidate.CanHover)
            {
                continue;
            }

            Vector3 offset = candidate.NavigationPosition - origin;
            offset.z = 0.0f;

            float along = Vector3.Dot(offset, a_direction);
            if (along <= 0.0001f)
            {
                continue;
            }

            float distance = offset.magnitude;
            if (along < distance * 0.5f)
            {
                continue;
            }

            float across = Mathf.Sqrt(Mathf.Max(0.0f, distance * distance - along * along));
            float score = along + across * 2.0f;
            if (score < bestScore)
            {
                bestScore = score;
                best = candidate;
            }
        }

        return best;
    }

    #endregion

    #region Input

    /// <summary>
    /// A direction moves the hover on; with nothing hovered it hovers where the group starts.
    /// </summary>
    internal void OnNavigateInput(InputButton a_inputButton)
    {
        if (m_hoveredObject != null)
        {
            m_hoveredObject.OnInputButton(a_inputButton);
            return;
        }

        if (m_selectedGroup != null)
        {
            m_selectedGroup.RaiseNavigate(a_inputButton);

            if (m_hoveredObject == null)
            {
                UISelectable start = m_selectedGroup.GetStartSelectable();
                if (start != null)
                {
                    TryHover(start);
                }
            }
        }
    }

    /// <summary>
    /// Select and cancel go to the hovered selectable, or with nothing hovered to the group's
    /// fallthrough selectable, or to the group's cancel action.
    /// </summary>
    internal void OnButtonInput(InputButton a_inputButton)
    {
        switch (a_inputButton)
        {
            case InputButton.Select:
                if (m_hoveredObject != null)
                {
                    TrySelect(m_hoveredObject);
                }
                else if (m_selectedGroup != null && m_selectedGroup.FallthroughSelectable != null)
                {
                    TrySelect(m_selectedGroup.FallthroughSelectable);
                }
                break;

            case InputButton.Cancel:
                if (m_hoveredObject != null)
                {
                    TryCancel(m_hoveredObject);
                }
                else if (m_selectedGroup != null)
                {
                    if (m_selectedGroup.FallthroughSelectable != null)
                    {
                        TryCancel(m_selectedGroup.FallthroughSelectable);
                    }
                    else
                    {
                        for (UISelectableGroup group = m_selectedGroup; group != null; group = group.Parent)
                        {
                            if (group.CancelAction != null)
                            {
                                group.CancelAction(null);
                                break;
                            }
                        }
                    }
                }
                break;
        }
    }

    internal void OnScrollInput(float a_delta)
    {
        for (UISelectableGroup group = m_selectedGroup; group != null; group = group.Parent)
        {
            if (group.ScrollAction != null)
            {
                group.ScrollAction(m_hoveredObject, a_delta);
                return;
            }
        }
    }

    #endregion

    #region Upkeep

    internal static void OnSelectableRemoved(UISelectableGroup a_group, UISelectable a_selectable)
    {
        UISelection selection = UISelectionManager.GetSelection(a_group.SelectionCategory);
        if (ReferenceEquals(selection.m_hoveredObject, a_selectable))
        {
            if (ReferenceEquals(selection.m_lockedObject, a_selectable))
            {
                selection.SetLockedObject(null);
            }

            selection.SetHovered(null);
        }
    }

    internal static void OnSelectableDestroyed(UISelectable a_selectable)
    {
        foreach (UISelection selection in new List<UISelection>(UISelectionManager.Selections))
        {
            if (ReferenceEquals(selection.m_lockedObject, a_selectable))
            {
                selection.m_lockedObject = null;
            }

            if (ReferenceEquals(selection.m_hoveredObject, a_selectable))
            {
                selection.m_hoveredObject = null;
                if (selection.OnHoveredObjectChanged != null)
                {
                    selection.OnHoveredObjectChanged(selection, null);
                }
            }
        }
    }

    internal static void OnGroupDestroyed(UISelectableGroup a_group)
    {
        foreach (UISelection selection in new List<UISelection>(UISelectionManager.Selections))
        {
            if (ReferenceEquals(selection.m_lockedGroup, a_group))
            {
                selection.m_isLocked = false;
                selection.m_lockedGroup = null;
                selection.m_lockRoot = null;
            }

            if (ReferenceEquals(selection.m_lockRoot, a_group))
            {
                selection.m_lockRoot = null;
            }

            if (ReferenceEquals(selection.m_selectedGroup, a_group))
            {
                selection.m_selectedGroup = null;
                if (selection.OnGroupChanged != null)
                {
                    selection.OnGroupChanged(selection, null);
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Unlocked, or the group is the locked group, below it, or within the lock root.
    /// </summary>
    private bool IsAllowed(UISelectableGroup a_group)
    {
        if (!m_isLocked)
        {
            return true;
        }

        if (a_group == null)
        {
            return false;
        }

        if (m_lockedGroup != null && a_group.IsWithin(m_lockedGroup))
        {
            return true;
        }

        return m_lockRoot != null && a_group.IsWithin(m_lockRoot);
    }

    /// <summary>
    /// Whether select or cancel may reach the selectable: not while blocked, and only within the
    /// lock while locked.
    /// </summary>
    private bool CanAct(UISelectable a_selectable)
    {
        if (!m_isLocked)
        {
            return true;
        }

        if (m_lockedGroup == null)
        {
            return false;
        }

        return a_selectable.Group == null || IsAllowed(a_selectable.Group);
    }

    private void SetGroup(UISelectableGroup a_group)
    {
        if (ReferenceEquals(m_selectedGroup, a_group))
        {
            return;
        }

        UISelectableGroup previous = m_selectedGroup;
        m_selectedGroup = a_group;

        // Moving within the lock root carries the lock along.
        if (m_isLocked && m_lockedGroup != null && a_group != null && !a_group.IsWithin(m_lockedGroup))
        {
            m_lockedGroup = a_group;
        }

        // A hover outside the new group goes.
        if (m_hoveredObject != null && (a_group == null || !IsInGroup(m_hoveredObject, a_group)))
        {
            SetLockedObject(null);
            SetHovered(null);
        }

        if (previous != null)
        {
            previous.RaiseFocus(false);
        }

        if (a_group != null)
        {
            a_group.RaiseFocus(true);
        }

        if (OnGroupChanged != null)
        {
            OnGroupChanged(this, a_group);
        }
    }

    private void SetHovered(UISelectable a_selectable)
    {
        if (ReferenceEquals(m_hoveredObject, a_selectable))
        {
            return;
        }

        UISelectable previous = m_hoveredObject;
        m_hoveredObject = a_selectable;

        if (previous != null)
        {
            previous.Hover(false);
            for (UISelectableGroup group = previous.Group; group != null; group = group.Parent)
            {
                group.RaiseChildHovered(previous, false);
            }
        }

        if (a_selectable != null)
        {
            UISelectableGroup ownGroup = a_selectable.Group;
            if (ownGroup != null)
            {
                ownGroup.AddToHistory(a_selectable);
            }

            a_selectable.Hover(true);
            for (UISelectableGroup group = ownGroup; group != null; group = group.Parent)
            {
                group.RaiseChildHovered(a_selectable, true);
            }
        }

        if (OnHoveredObjectChanged != null)
        {
            OnHoveredObjectChanged(this, a_selectable);
        }
    }

    private void SetLockedObject(UISelectable a_selectable)
    {
        if (ReferenceEquals(m_lockedObject, a_selectable))
        {
            return;
        }

        m_lockedObject = a_selectable;

        if (OnObjectLocked != null)
        {
            OnObjectLocked(this, a_selectable);
        }
    }

    private static bool IsInGroup(UISelectable a_selectable, UISelectableGroup a_group)
    {
        return a_selectable.Group != null && a_selectable.Group.IsWithin(a_group);
    }

    private static UISelectableGroup GetGroup(IUISelectionObject a_object)
    {
        UISelectableGroup group = a_object as UISelectableGroup;
        if (!ReferenceEquals(group, null))
        {
            return group;
        }

        UISelectable selectable = a_object as UISelectable;
        return ReferenceEquals(selectable, null) ? null : selectable.Group;
    }
}
