/*
 * A navigation bar that shows or hides itself through a Transition, depending on whether it has
 * anything to display. Subclasses supply the controls through ControlSet. Start gives each control
 * a back-reference to this bar and then refreshes it. Each Update raises OnButtonVisibilityChanged
 * if the change flag is set and a handler exists, clears the flag, then runs the automatic
 * show/hide check. The bar counts as needed when its title label has non-empty text or at least
 * one control's GameObject is active.
 */
using UnityEngine;

public abstract class NavBar : MonoBehaviour
{
    public delegate void ButtonVisibilityDelegate(NavBar a_navBar);

    [SerializeField]
    private UILabel m_title = null;
    [SerializeField]
    private Transition m_transition = null;
    [SerializeField]
    private bool m_autoHide = true;

    /// <summary>
    /// Invoked from Update with this bar as its argument, at most once per frame, and only while
    /// m_buttonVisibilityChanged is set.
    /// </summary>
    private ButtonVisibilityDelegate m_onButtonVisibilityChanged = null;
    /// <summary>
    /// A per-frame flag that Update reads and then resets. The handler fires only on a frame where
    /// this is true.
    /// </summary>
    private bool m_buttonVisibilityChanged = false;

    protected Transition Transition { get { return m_transition; } }

    public ButtonVisibilityDelegate OnButtonVisibilityChanged
    {
        get
        {
            return m_onButtonVisibilityChanged;
        }

        set
        {
            m_onButtonVisibilityChanged = value;
        }
    }

    protected abstract NavBarControlSet ControlSet { get; }

    protected bool IsVisible { get { return m_transition.IsShowing; } }

    /// <summary>
    /// Checks activeSelf, not activeInHierarchy, so a control counts by its own flag even when a
    /// parent is inactive. An empty control set yields true.
    /// </summary>
    public bool AllControlsHidden
    {
        get
        {
            var buttons = ControlSet.AllControls;
            foreach (NavBarControl button in buttons)
            {
                if (button.gameObject.activeSelf == true)
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Returns true as soon as the title has text, without scanning the controls. For example, an
    /// empty title with one active control still yields true. UpdateVisibility reads this every
    /// frame, and subclasses may override it.
    /// </summary>
    protected virtual bool IsNeeded
    {
        get
        {
            bool titleUsed = m_title != null && string.IsNullOrEmpty(m_title.text) == false;
            if (titleUsed == true)
                return true;

            var buttons = ControlSet.AllControls;
            foreach (NavBarControl button in buttons)
            {
                if (button.gameObject.activeSelf == true)
                {
                    return true;
                }
            }

            return false;
        }
    }

    //---------------------------------------------------------------

    protected virtual void OnEnable()
    {
    }

    /// <summary>
    /// Parent is assigned before Refresh is called on each control, so refresh logic already sees
    /// the bar set.
    /// </summary>
    protected virtual void Start()
    {
        var controls = ControlSet.AllControls;
        foreach (NavBarControl controlReference in controls)
        {
            controlReference.Parent = this;
            controlReference.Refresh();
        }
    }

    protected virtual void OnDisable()
    {
    }

    protected virtual void Update()
    {
        if (m_buttonVisibilityChanged == true && m_onButtonVisibilityChanged != null)
        {
            m_onButtonVisibilityChanged(this);
        }

        // Cleared whether or not a handler ran, so a flag raised while no handler is attached is
        // dropped rather than delivered later.
        m_buttonVisibilityChanged = false;

        UpdateVisibility();
    }

    //---------------------------------------------------------------

    private void UpdateVisibility()
    {
        // Hiding requires m_autoHide, but showing does not: a bar with m_autoHide false that
        // becomes needed is still shown. When the bar is showing and needed, or hidden and not
        // needed, nothing is called.
        if (m_autoHide == true && m_transition.IsShowing && IsNeeded == false)
        {
            m_transition.SetAutoHide(false);
        }
        else if (m_transition.IsShowing == false && IsNeeded == true)
        {
            m_transition.SetAutoShow();
        }
    }

    /// <summary>
    /// False if the given control is itself inactive; otherwise true only when no other control is
    /// active.
    /// </summary>
    protected bool IsOnlyVisibleControl(NavBarControl a_control)
    {
        if (a_control.gameObject.activeSelf == false)
        {
            return false;
        }

        var controls = ControlSet.AllControls;
        foreach (NavBarControl control in controls)
        {
            if (control != a_control && control.gameObject.activeSelf == true)
            {
                return false;
            }
        }

        return true;
    }

    //---------------------------------------------------------------

    public void SetTitle(IStringLibraryReader a_reader, StringLibrary a_lib, params object[] a_parameters)
    {
        // Title text feeds IsNeeded, so a non-empty title lets UpdateVisibility request a show on
        // the next Update.
        UIUtils.SetLabelText(m_title, a_reader, a_lib, a_parameters);
    }
}
