/*
 * A navigation bar control that runs a configurable action when its selectable is selected, and
 * that reports which input buttons it accepts. Set copies a Data bundle (action, label text,
 * highlight tag, alternate input button) into fields, or resets them all when given null, then
 * refreshes the control. Start wires the UISelectable found in Awake to OnSelected. OnSelected
 * clears any nav highlight for this element and the selection group before invoking the action.
 * InputButton.Count marks "no button" for both the serialized and the alternate input button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NavBarButton : NavBarControl
{
    public class Data
    {
        public Action<UISelectable> Action;
        public IStringLibraryReader Text;
        public bool AllowKMInput;
        public StringLibrary StringLibrary = null;
        public NavElementTag Element = NavElementTag.none;
        /// <summary>
        /// Count means no alternate. Any other value takes priority over the serialized button in
        /// CurrentInputButton and is also accepted by CanPress.
        /// </summary>
        public InputButton AlternateInputButton = InputButton.Count;
    }

    [SerializeField]
    private InputButton m_inputButton = InputButton.Count;

    private Action<UISelectable> m_action = null;
    private UISelectable m_selectable = null;
    private bool m_allowKMInput = false;
    private InputButton m_alternateInputButton = InputButton.Count;

    public Action<UISelectable> Action { get { return m_action; } }
    protected bool AllowKMInput { get { return m_allowKMInput; } }
    /// <summary>
    /// Example: with an alternate of Inspect this returns Inspect, whatever the serialized button
    /// is; with an alternate of Count it returns the serialized button.
    /// </summary>
    protected InputButton CurrentInputButton
    {
        get
        {
            if (m_alternateInputButton != InputButton.Count)
            {
                return m_alternateInputButton;
            }
            return m_inputButton;
        }
    }

    /// <summary>
    /// Lazily yields the alternate first, when one is set, then the serialized button, so CanPress
    /// matches either of them.
    /// </summary>
    private IEnumerable<InputButton> AllInputButtons
    {
        get
        {
            if (m_alternateInputButton != InputButton.Count)
            {
                yield return m_alternateInputButton;
            }

            yield return m_inputButton;
        }
    }

    /// <summary>
    /// A button with no action is never considered needed, whatever the base result.
    /// </summary>
    protected override bool IsNeeded
    {
        get
        {
            return base.IsNeeded == true && Action != null;
        }
    }

    //---------------------------------------------------------------

    protected override void Awake()
    {
        base.Awake();

        // Looked up in Awake so that Start, which runs after every Awake, can hook the select
        // action.
        m_selectable = GetComponent<UISelectable>();
    }

    protected override void Start()
    {
        base.Start();

        if (m_selectable != null)
        {
            m_selectable.SelectAction = OnSelected;
        }
    }

    //--

    public void Set(Data a_data)
    {
        if (a_data != null)
        {
            m_action = a_data.Action;
            m_allowKMInput = a_data.AllowKMInput;
            m_alternateInputButton = a_data.AlternateInputButton;
            SetText(a_data.Text, a_data.StringLibrary, a_data.Element);
        }
        else
        {
            m_action = null;
            m_allowKMInput = false;
            m_alternateInputButton = InputButton.Count;
            SetText(null, null, NavElementTag.none);
        }

        // Refresh runs in both branches so the control reflects the new or cleared state
        // immediately.
        Refresh();
    }

    public void OnSelected(UISelectable a_selectable)
    {
        if (m_elementTag != NavElementTag.none
            && IsNavButtonHighlighted(m_elementTag) == true)
        {
            UI2D.Instance.HighlightNavBarElement(m_elementTag, false);
        }

        if (m_selectable != null)
        {
            UISelection.TryClearGroup(m_selectable);
        }

        if (m_action != null)
        {
            // When the parent is a SelectionNavBar, the action receives that bar's last hovered
            // object instead of the selectable that was pressed.
            UISelectable selectable = a_selectable;

            SelectionNavBar parent = Parent as SelectionNavBar;

            if (parent != null)
            {
                selectable = parent.LastHoveredObject;
            }

            m_action.Invoke(selectable);
        }
    }

    /// <summary>
    /// Returns true only when a controller is the active device class or AllowKMInput is set, and
    /// the given button equals the alternate or the serialized button.
    /// </summary>
    public bool CanPress(InputButton a_inputButton)
    {
        // When using devices other than KBM, force the control to accept input from those devices.
        if (Fentera.InputManager.ActiveDeviceClass == InControl.InputDeviceClass.Controller
            || m_allowKMInput == true)
        {
            foreach (InputButton inputButton in AllInputButtons)
            {
                if (inputButton == a_inputButton)
                    return true;
            }
        }

        return false;
    }
}
