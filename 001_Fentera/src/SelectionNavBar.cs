/*
 * Nav bar that mirrors one UI selection category. The hovered object, or the group when nothing is
 * hovered, supplies the title, the confirm and cancel buttons and the move hint, while callers
 * fill the F1 to F3 buttons. There is one control set for controllers and one for keyboard and
 * mouse, and only the set matching the current input device class is active. Every button update
 * is still written to both sets, so a device switch shows the same state. Start must run before
 * use, since it fetches the selection and subscribes to its events; OnDestroy removes those
 * subscriptions.
 */
using System.Collections.Generic;
using UnityEngine;
using Fentera;

public class SelectionNavBar : NavBar
{
    public delegate void SelectableDelegate(UISelectable a_selectable);

    [SerializeField]
    private SelectionNavBarControlSet m_controllerSelectionControlSet;

    [SerializeField]
    private SelectionNavBarControlSet m_kmSelectionControlSet;

    [SerializeField]
    private SelectionCategory m_selectionCategory;

    private SelectionNavBarControlSet m_currentControlSet;

    /// <summary>
    /// Invoked from the HoveredObject setter with the new hovered object, including null. This
    /// happens on every assignment, and so on every Refresh.
    /// </summary>
    private SelectionNavBar.SelectableDelegate m_onObjectSelected;

    private UISelection m_selection;
    private UISelectableGroup m_group;

    private UISelectable m_hoveredObject;

    /// <summary>
    /// Holds the most recent non-null hover, so the F buttons still act on an object after the
    /// hover has cleared.
    /// </summary>
    private UISelectable m_lastHoveredObject;

    protected override NavBarControlSet ControlSet
    {
        get { return m_currentControlSet; }
    }

    public UISelectable LastHoveredObject
    {
        get { return m_lastHoveredObject; }
    }

    public SelectionNavBar.SelectableDelegate OnObjectSelected
    {
        get { return m_onObjectSelected; }
        set { m_onObjectSelected = value; }
    }

    private IEnumerable<SelectionNavBarControlSet> ControlSets
    {
        get
        {
            yield return m_controllerSelectionControlSet;
            yield return m_kmSelectionControlSet;
        }
    }

    public UISelectable HoveredObject
    {
        get { return m_hoveredObject; }
        // Rebuilds all context on every assignment, even for the same object. The buttons and the
        // move hint are cleared first, then re-added only for what the hovered object allows, so
        // nothing from the previous object survives. With nothing hovered, the group title is
        // restored.
        private set
        {
            m_hoveredObject = value;

            if (m_hoveredObject != null)
            {
                m_lastHoveredObject = m_hoveredObject;
            }

            // Update properties
            {
                SelectionNavBarControlSet controlSet = ControlSet as SelectionNavBarControlSet;
                if (controlSet != null)
                {
                    SetConfirmButton(null);
                    SetCancelButton(null);
                    SetMoveControl(false);

                    if (m_hoveredObject != null)
                    {
                        // Show information about this object 
                        SetTitle(m_hoveredObject.TitleContextText, m_hoveredObject.ContextStringLibrary, m_hoveredObject.TitleContextParams);

                        // The action reads the m_hoveredObject field when it is invoked, not a
                        // copy taken here, so it selects whatever is hovered at press time.
                        if (CanShowControl(m_hoveredObject, (UISelectable s) => s.HasSelectAction && s.CanSelect))
                        {
                            NavBarButton.Data data = new NavBarButton.Data()
                            {
                                Action = (UISelectable s) =>
                                {
                                    UISelection.TrySelect(m_hoveredObject);
                                },
                                Text = m_hoveredObject.SelectContextText,
                                StringLibrary = m_hoveredObject.ContextStringLibrary,
                            };
                            SetConfirmButton(data);
                        }

                        if (CanShowControl(m_hoveredObject, (UISelectable s) => s.HasCancelAction))
                        {
                            NavBarButton.Data data = new NavBarButton.Data()
                            {
                                Action = (UISelectable s) =>
                                {
                                    UISelection.TryCancel(m_hoveredObject);
                                },
                                Text = m_hoveredObject.CancelContextText,
                                StringLibrary = m_hoveredObject.ContextStringLibrary,
                            };
                            SetCancelButton(data);
                        }

                        if (m_hoveredObject.CanMoveFrom)
                        {
                            SetMoveControl(true);
                        }
                    }
                    else
                    {
                        // Reset text to the group

                        Group = Group;
                    }
                }
            }

            // Publish event
            {
                if (m_onObjectSelected != null)
                {
                    m_onObjectSelected(value);
                }
            }
        }
    }

    private UISelectableGroup Group
    {
        get { return m_group; }
        // Changes the title only while nothing is hovered, because a hovered object's title takes
        // priority over the group's.
        set
        {
            m_group = value;

            if (m_group != null && HoveredObject == null)
            {
                // Update the title to the group title
                SetTitle(m_group.TitleContextText, m_group.ContextStringLibrary, m_group.TitleContextParams);
            }
        }
    }

    protected override bool IsNeeded
    {
        get
        {
            if (!base.IsNeeded)
            {
                return false;
            }
            // Also requires the selection to be valid; m_selection is assigned in Start.
            return m_selection.IsValid;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        UIInputManager.OnInputButton += OnInputButton;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        UIInputManager.OnInputButton -= OnInputButton;
    }

    /// <summary>
    /// The device class is applied before base.Start, so the current control set is already chosen
    /// when the base start logic runs.
    /// </summary>
    protected override void Start()
    {
        m_selection = UISelectionManager.GetSelection(m_selectionCategory);
        m_selection.OnHoveredObjectChanged += OnHoveredObjectChanged;
        m_selection.OnObjectLocked += OnObjectLocked;
        m_selection.OnGroupChanged += OnGroupChanged;

        InputManager.OnInputDeviceClassChanged += OnControlSchemeChanged;
        ChangeControlSet(InputManager.ActiveDeviceClass);

        base.Start();

    }

    private void OnDestroy()
    {
        m_selection.OnHoveredObjectChanged -= OnHoveredObjectChanged;
        m_selection.OnObjectLocked -= OnObjectLocked;
        m_selection.OnGroupChanged -= OnGroupChanged;

        InputManager.OnInputDeviceClassChanged -= OnControlSchemeChanged;
    }

    /// <summary>
    /// Acts only while the bar is visible. Each F button is tested on its own, so the checks are
    /// not exclusive. Each one acts on the last hovered object rather than the current one, which
    /// may be null.
    /// </summary>
    private void OnInputButton(InputButton a_inputButton)
    {
        if (IsVisible)
        {
            SelectionNavBarControlSet controlSet = ControlSet as SelectionNavBarControlSet;
            if (controlSet != null)
            {
                // F1 Button
                {
                    NavBarButton AButton = controlSet.F1Button;
                    if (AButton != null && AButton.CanPress(a_inputButton))
                    {
                        AButton.OnSelected(LastHoveredObject);
                    }
                }

                // F2 Button
                {
                    NavBarButton BButton = controlSet.F2Button;
                    if (BButton != null && BButton.CanPress(a_inputButton))
                    {
                        BButton.OnSelected(LastHoveredObject);
                    }
                }

                // F3 Button
                {
                    NavBarButton YButton = controlSet.F3Button;
                    if (YButton != null && YButton.CanPress(a_inputButton))
                    {
                        YButton.OnSelected(LastHoveredObject);
                    }
                }
            }
        }
    }

    private void OnControlSchemeChanged(InControl.InputDeviceClass a_deviceClass)
    {
        ChangeControlSet(a_deviceClass);
    }

    /// <summary>
    /// Controller input picks the controller set; any other class, including keyboard and mouse,
    /// picks the key-and-mouse set. Only the chosen set's GameObject stays active, and each of its
    /// controls is refreshed so visibility and glyphs match the new device.
    /// </summary>
    private void ChangeControlSet(InControl.InputDeviceClass a_deviceClass)
    {
        switch (a_deviceClass)
        {
            case InControl.InputDeviceClass.Controller:
                m_currentControlSet = m_controllerSelectionControlSet;
                break;

            case InControl.InputDeviceClass.KeyboardAndMouse:
            default:
                m_currentControlSet = m_kmSelectionControlSet;
                break;
        }

        foreach (SelectionNavBarControlSet controlSet in ControlSets)
        {
            controlSet.gameObject.SetActive(controlSet == ControlSet);
        }

        foreach (NavBarControl control in ControlSet.AllControls)
        {
            control.Refresh();
        }
    }

    private void OnHoveredObjectChanged(UISelection a_selection, UISelectable a_selectable)
    {
        HoveredObject = a_selectable;
    }

    private void OnObjectLocked(UISelection a_selection, UISelectable a_selectable)
    {
        Refresh();
    }

    private void OnGroupChanged(UISelection a_selection, UISelectableGroup a_group)
    {
        Group = a_group;
    }

    /// <summary>
    /// Reassigning the same object reruns the setter, which rebuilds the buttons and fires
    /// OnObjectSelected again.
    /// </summary>
    public void Refresh()
    {
        HoveredObject = m_hoveredObject;
    }

    private void SetButton(NavBarButton a_button, NavBarButton.Data a_data)
    {
        a_button.Set(a_data);
    }

    /// <summary>
    /// The same data, or null, goes to both sets whether active or not, so the inactive set is
    /// already current when the device class changes.
    /// </summary>
    private void SetConfirmButton(NavBarButton.Data a_data)
    {
        foreach (SelectionNavBarControlSet controlSet in ControlSets)
        {
            SetButton(controlSet.ConfirmButton, a_data);
        }
    }

    private void SetCancelButton(NavBarButton.Data a_data)
    {
        foreach (SelectionNavBarControlSet controlSet in ControlSets)
        {
            SetButton(controlSet.CancelButton, a_data);
        }
    }

    public void SetMoveControl(bool a_active)
    {
        foreach (SelectionNavBarControlSet controlSet in ControlSets)
        {
            NavBarSimpleControl moveSimpleControl = controlSet.MoveSimpleControl;
            if (moveSimpleControl != null)
            {
                moveSimpleControl.Set(a_active);
            }
        }
    }

    /// <summary>
    /// Sets AllowKMInput on the passed data object itself, so the caller's instance is changed.
    /// Null is passed through to both sets unchanged.
    /// </summary>
    public void SetF1Button(NavBarButton.Data a_data)
    {
        if (a_data != null)
        {
            a_data.AllowKMInput = true;
        }

        foreach (SelectionNavBarControlSet controlSet in ControlSets)
        {
            SetButton(controlSet.F1Button, a_data);
        }
    }

    public void ClearF1Button()
    {
        SetF1Button(null);
    }

    public void SetF2Button(NavBarButton.Data a_data)
    {
        if (a_data != null)
        {
            a_data.AllowKMInput = true;
        }

        foreach (SelectionNavBarControlSet controlSet in ControlSets)
        {
            SetButton(controlSet.F2Button, a_data);
        }
    }

    public void ClearF2Button()
    {
        SetF2Button(null);
    }

    public void SetF3Button(NavBarButton.Data a_data)
    {
        if (a_data != null)
        {
            a_data.AllowKMInput = true;
        }

        foreach (SelectionNavBarControlSet controlSet in ControlSets)
        {
            SetButton(controlSet.F3Button, a_data);
        }
    }

    public void ClearF3Button()
    {
        SetF3Button(null);
    }

    /// <summary>
    /// Decides which selectable the condition is tested on. With a controller, or when the
    /// selectable is marked fallthrough, it is the selectable itself. Otherwise it is the
    /// selectable only if it is the selection's locked object and does not ignore its collider. In
    /// every other case the group's fallthrough selectable is tested, and the result is false when
    /// the group has none. Example: on keyboard, with the hovered object not locked and a group
    /// fallthrough that has a cancel action, the cancel button is shown.
    /// </summary>
    private bool CanShowControl(UISelectable a_selectable, System.Func<UISelectable, bool> a_condition)
    {
        if (InputManager.ActiveDeviceClass != InControl.InputDeviceClass.Controller && !a_selectable.IsFallthrough)
        {
            if (a_selectable.Selection.LockedObject == a_selectable && !a_selectable.IgnoreCollider)
            {
                return a_condition(a_selectable);
            }
            else
            {
                UISelectable fallthroughSelectable = a_selectable.Group.FallthroughSelectable;
                return fallthroughSelectable != null && a_condition(fallthroughSelectable);
            }
        }

        return a_condition(a_selectable);
    }

    /// <summary>
    /// Only the move control and the F1 and F2 buttons are highlighted; F3, confirm and cancel are
    /// left alone. Each control reacts only if its tag equals a_elementId.
    /// </summary>
    public void ToggleNavBarEffect(NavBarControl.NavElementTag a_elementId, bool a_show)
    {
        foreach (SelectionNavBarControlSet controlSet in ControlSets)
        {
            if (controlSet.MoveSimpleControl != null)
            {
                controlSet.MoveSimpleControl.SetHighlight(a_elementId, a_show);
            }
            controlSet.F1Button.SetHighlight(a_elementId, a_show);
            controlSet.F2Button.SetHighlight(a_elementId, a_show);
        }
    }
}
