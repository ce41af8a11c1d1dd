using System;
using UnityEngine;

/// <summary>
/// One thing the player can hover and select with the controller, the keyboard or the mouse: a
/// button, a card, a map slot. Belongs to at most one UISelectableGroup; navigation follows the
/// selectOn links, or the nearest selectable of the group when no link is set at all.
/// </summary>
public class UISelectable : MonoBehaviour, IUISelectionObject
{
    public delegate void SelectableDelegate(UISelectable a_selectable);
    public delegate void HoverDelegate(UISelectable a_selectable, bool a_hovered);
    public delegate void NavigateDelegate(InputButton a_inputButton);
    public delegate void ChangeSelectionDelegate(UISelectable a_from, UISelectable a_to);

    /// <summary>
    /// A held press repeats its PressHoldAction after this long, then every k_pressHoldRepeat.
    /// </summary>
    private const float k_pressHoldDelay = 0.4f;
    private const float k_pressHoldRepeat = 0.1f;

    /// <summary>
    /// Moving less than this in a frame does not count as being in motion.
    /// </summary>
    private const float k_motionThreshold = 0.0001f;

    public UISelectable selectOnUp;
    public UISelectable selectOnDown;
    public UISelectable selectOnLeft;
    public UISelectable selectOnRight;

    /// <summary>
    /// Mouse input on this object is passed on to this selectable, e.g. from a card's template to
    /// the card.
    /// </summary>
    public UISelectable sendToSelectable;

    /// <summary>
    /// Takes the mouse input this selectable cannot take itself, while it is not selectable or is
    /// moving.
    /// </summary>
    public UISelectable selectableProxy;

    [SerializeField]
    private SelectionCategory m_selectionCategory = SelectionCategory.Main;

    [SerializeField]
    private bool m_isSelectable = true;

    [SerializeField]
    private bool m_isEnabled = true;

    [SerializeField]
    private bool m_selectableInMotion = true;

    [SerializeField]
    private bool m_clickableInMotion = true;

    [SerializeField]
    private bool m_ignoreCollider = false;

    [SerializeField]
    private StringLink m_titleContextLink;

    [SerializeField]
    private StringLink m_selectContextLink;

    [SerializeField]
    private StringLink m_cancelContextLink;

    [SerializeField]
    private StringLibrary m_contextStringLibrary;

    private IStringLibraryReader m_titleContextText;
    private IStringLibraryReader m_selectContextText;
    private IStringLibraryReader m_cancelContextText;
    private object[] m_titleContextParams;

    private UISelectableGroup m_group;

    private Vector3 m_lastPosition;
    private bool m_hasLastPosition;
    private bool m_isInMotion;

    private bool m_isPressed;
    private float m_nextPressHoldTime;

    public Action<UISelectable> SelectAction;
    public Action<UISelectable> CancelAction;
    public Action<UISelectable> PressHoldAction;

    public event SelectableDelegate OnSelectEvent;
    public event SelectableDelegate OnCancelEvent;
    public event HoverDelegate OnHoverEvent;
    public event NavigateDelegate OnNavigateEvent;
    public event ChangeSelectionDelegate OnChangeSelection;

    /// <summary>
    /// A selectable in a group takes the group's category.
    /// </summary>
    public SelectionCategory SelectionCategory
    {
        get { return m_group != null ? m_group.SelectionCategory : m_selectionCategory; }
        set { m_selectionCategory = value; }
    }

    public UISelection Selection
    {
        get { return UISelectionManager.GetSelection(SelectionCategory); }
    }

    public UISelectableGroup Group
    {
        get { return m_group; }
    }

    /// <summary>
    /// Whether the selection may hover and select this at all.
    /// </summary>
    public bool IsSelectable
    {
        get { return m_isSelectable; }
        set { m_isSelectable = value; }
    }

    /// <summary>
    /// Whether it shows as enabled; a button on the same object follows it. A disabled selectable
    /// can still be hovered and selected, its actions decide what that does.
    /// </summary>
    public bool IsEnabled
    {
        get { return m_isEnabled; }
        set
        {
            m_isEnabled = value;

            UIButton button = GetComponent<UIButton>();
            if (button != null)
            {
                button.isEnabled = value;
            }
        }
    }

    public bool SelectableInMotion
    {
        get { return m_selectableInMotion; }
        set { m_selectableInMotion = value; }
    }

    public bool ClickableInMotion
    {
        get { return m_clickableInMotion; }
        set { m_clickableInMotion = value; }
    }

    public bool IgnoreCollider
    {
        get { return m_ignoreCollider; }
    }

    /// <summary>
    /// True for the selectable its group uses for the mouse when it is over none of the others.
    /// </summary>
    public bool IsFallthrough
    {
        get { return m_group != null && m_group.FallthroughSelectable == this; }
    }

    public bool HasSelectAction
    {
        get
        {
            if (SelectAction != null)
            {
                return true;
            }

            for (UISelectableGroup group = m_group; group != null; group = group.Parent)
            {
                if (group.SelectAction != null)
                {
                    return true;
                }
            }

            return false;
        }
    }

    public bool HasCancelAction
    {
        get
        {
            if (CancelAction != null)
            {
                return true;
            }

            for (UISelectableGroup group = m_group; group != null; group = group.Parent)
            {
                if (group.CancelAction != null)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Selectable, not held back by being in motion, and accepted by every group condition above.
    /// </summary>
    public bool CanSelect
    {
        get
        {
            if (!m_isSelectable || (m_isInMotion && !m_selectableInMotion))
            {
                return false;
            }

            for (UISelectableGroup group = m_group; group != null; group = group.Parent)
            {
                if (group.CanSelectSelectableCondition != null && !group.CanSelectSelectableCondition(this))
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Whether navigation can leave this selectable: its hover is not locked and some link, group
    /// neighbour or group link leads away.
    /// </summary>
    public bool CanMoveFrom
    {
        get
        {
            if (Selection.LockedObject == this)
            {
                return false;
            }

            if (selectOnUp != null || selectOnDown != null || selectOnLeft != null || selectOnRight != null)
            {
                return true;
            }

            for (UISelectableGroup group = m_group; group != null; group = group.Parent)
            {
                if (group.HasLinks || group.HasOtherHoverable(this))
                {
                    return true;
                }
            }

            return false;
        }
    }

    public IStringLibraryReader TitleContextText
    {
        get { return m_titleContextText; }
        set { m_titleContextText = value; }
    }

    public IStringLibraryReader SelectContextText
    {
        get { return m_selectContextText; }
        set { m_selectContextText = value; }
    }

    public IStringLibraryReader CancelContextText
    {
        get { return m_cancelContextText; }
        set { m_cancelContextText = value; }
    }

    public object[] TitleContextParams
    {
        get { return m_titleContextParams; }
        set { m_titleContextParams = value; }
    }

    /// <summary>
    /// The library the context texts are read from; the group's when this has none.
    /// </summary>
    public StringLibrary ContextStringLibrary
    {
        get
        {
            if (m_contextStringLibrary != null)
            {
                return m_contextStringLibrary;
            }

            return m_group != null ? m_group.ContextStringLibrary : null;
        }
    }


    /// <summary>
    /// Whether the selection may put its hover here.
    /// </summary>
    internal bool CanHover
    {
        get
        {
            return this != null && isActiveAndEnabled && m_isSelectable && (!m_isInMotion || m_selectableInMotion);
        }
    }

    internal Vector3 NavigationPosition
    {
        get { return transform.position; }
    }

    /// <summary>
    /// Shows or hides the hover: the hover event goes to every listener.
    /// </summary>
    public void Hover(bool a_hover)
    {
        if (OnHoverEvent != null)
        {
            OnHoverEvent(this, a_hover);
        }
    }

    /// <summary>
    /// Moves the hover from this selectable in the direction of the button.
    /// </summary>
    public void Navigate(InputButton a_inputButton)
    {
        UISelection.Navigate(this, a_inputButton);
    }

    /// <summary>
    /// Handles a button pressed while this is hovered. A direction first goes to the navigate
    /// listeners of this selectable and its groups; if none of them moved the hover, the hover
    /// moves on. Select and cancel run the actions.
    /// </summary>
    public void OnInputButton(InputButton a_inputButton)
    {
        switch (a_inputButton)
        {
            case InputButton.Up:
            case InputButton.Down:
            case InputButton.Left:
            case InputButton.Right:
                {
                    UISelection selection = Selection;
                    UISelectable hoveredBefore = selection.HoveredObject;

                    if (OnNavigateEvent != null)
                    {
                        OnNavigateEvent(a_inputButton);
                    }

                    for (UISelectableGroup group = m_group; group != null && selection.HoveredObject == hoveredBefore; group = group.Parent)
                    {
                        group.RaiseNavigate(a_inputButton);
                    }

                    if (selection.HoveredObject == hoveredBefore && selection.LockedObject != this)
                    {
                        Navigate(a_inputButton);
                    }
                }
                break;

            case InputButton.Select:
                UISelection.TrySelect(this);
                break;

            case InputButton.Cancel:
                UISelection.TryCancel(this);
                break;
        }
    }

    internal void SetGroup(UISelectableGroup a_group)
    {
        m_group = a_group;
    }

    internal void RaiseChangeSelection(UISelectable a_from, UISelectable a_to)
    {
        if (OnChangeSelection != null)
        {
            OnChangeSelection(a_from, a_to);
        }
    }

    /// <summary>
    /// Fires the select event, then the first select action found on this or its groups.
    /// </summary>
    internal void RaiseSelect()
    {
        if (OnSelectEvent != null)
        {
            OnSelectEvent(this);
        }

        Action<UISelectable> action = SelectAction;
        for (UISelectableGroup group = m_group; action == null && group != null; group = group.Parent)
        {
            action = group.SelectAction;
        }

        if (action != null)
        {
            action(this);
        }
    }

    /// <summary>
    /// Fires the cancel event, then the first cancel action found on this or its groups.
    /// </summary>
    internal void RaiseCancel()
    {
        // The action is that of the group the selectable is in when cancelled: a handler of the event may move it
        // into another group (a card dealt back into a choice), whose cancel it did not ask for.
        Action<UISelectable> action = CancelAction;
        for (UISelectableGroup group = m_group; action == null && group != null; group = group.Parent)
        {
            action = group.CancelAction;
        }

        if (OnCancelEvent != null)
        {
            OnCancelEvent(this);
        }

        if (action != null)
        {
            action(this);
        }
    }

    private void Awake()
    {
        TakeSerializedContextTexts();
    }

    private void Update()
    {
        if (m_isPressed && PressHoldAction != null && RealTime.time >= m_nextPressHoldTime)
        {
            m_nextPressHoldTime = RealTime.time + k_pressHoldRepeat;
            PressHoldAction(this);
        }
    }

    private void LateUpdate()
    {
        Vector3 position = transform.position;
        m_isInMotion = m_hasLastPosition && (position - m_lastPosition).sqrMagnitude > k_motionThreshold * k_motionThreshold;
        m_lastPosition = position;
        m_hasLastPosition = true;
    }

    private void OnDisable()
    {
        m_isPressed = false;
    }

    /// <summary>
    /// The selection lets go of this first, without unhover events, so no handler runs on an object
    /// that is going away; then it leaves its group.
    /// </summary>
    private void OnDestroy()
    {
        UISelection.OnSelectableDestroyed(this);

        if (m_group != null)
        {
            m_group.Remove(this);
        }
    }

    #region Mouse

    /// <summary>
    /// The selectable that takes this object's mouse input.
    /// </summary>
    private UISelectable MouseTarget
    {
        get
        {
            UISelectable target = this;

            // A chain of send-to links is followed, with a limit so a loop cannot hang.
            for (int i = 0; i < 8 && target.sendToSelectable != null; i++)
            {
                target = target.sendToSelectable;
            }

            if (!target.CanHover && target.selectableProxy != null)
            {
                target = target.selectableProxy;
            }

            return target;
        }
    }

    private static bool UsingController
    {
        get { return Fentera.InputManager.ActiveDeviceClass == InControl.InputDeviceClass.Controller; }
    }

    private void OnHover(bool a_isOver)
    {
        if (UsingController || m_ignoreCollider)
        {
            return;
        }

        UISelectable target = MouseTarget;
        if (a_isOver)
        {
            UISelection.TryHover(target);
        }
        else if (target.Selection.HoveredObject == target && target.Selection.LockedObject != target)
        {
            UISelection.TryClearHover(target);
        }
    }

    private void OnClick()
    {
        if (m_ignoreCollider)
        {
            return;
        }

        UISelectable target = MouseTarget;
        if (target.m_isInMotion && !target.m_clickableInMotion)
        {
            return;
        }

        if (target.Selection.HoveredObject == target || UISelection.TryHover(target))
        {
            UISelection.TrySelect(target);
        }
    }

    private void OnPress(bool a_pressed)
    {
        UISelectable target = MouseTarget;
        target.m_isPressed = a_pressed;
        target.m_nextPressHoldTime = RealTime.time + k_pressHoldDelay;
    }

    private void OnScroll(float a_delta)
    {
        UISelectable target = MouseTarget;
        for (UISelectableGroup group = target.m_group; group != null; group = group.Parent)
        {
            if (group.ScrollAction != null)
            {
                group.ScrollAction(target, a_delta);
                return;
            }
        }
    }

    #endregion

    /// <summary>
    /// The serialized texts are the starting values; callers may replace or clear them.
    /// </summary>
    private void TakeSerializedContextTexts()
    {
        m_titleContextText = LinkOrNull(m_titleContextLink);
        m_selectContextText = LinkOrNull(m_selectContextLink);
        m_cancelContextText = LinkOrNull(m_cancelContextLink);
    }

    private static IStringLibraryReader LinkOrNull(StringLink a_link)
    {
        return a_link != null && a_link.HasKey ? a_link : null;
    }
}
