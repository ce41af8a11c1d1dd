/*
 * Runs the row of filter tabs above the deck builder. Init destroys the old buttons and dividers,
 * builds one button per filter with a divider between each pair, and sizes the grid to the
 * underline. Clicks on a button, and the left and right nav buttons, all go through
 * SetActiveIndex. SetActiveIndex keeps exactly one button highlighted and raises OnFilterSelected.
 * The nav control set is shown only while a controller is the active device class, and
 * UpdateFilterAppearance recolours buttons whose filter the caller reports as empty.
 */
using Fentera;
using InControl;
using System;
using System.Collections.Generic;
using UnityEngine;

public class DeckBuilderFilterBar : NavBar
{
    /// <summary>
    /// Receives the new active filter index; Init and the index fields use the same 0-based
    /// positions.
    /// </summary>
    public delegate void IndexDelegate(int a_index);

    [SerializeField] private DeckBuilderFilterBarControlSet m_controlSet;
    [SerializeField] private DeckBuilderFilterButton m_buttonPrefab;
    [SerializeField] private UIGrid m_grid;
    [SerializeField] private GameObject m_dividerPrefab;
    [SerializeField] private UISelectableGroup m_selectableGroup;
    [SerializeField] private UISprite m_underline;

    private List<DeckBuilderFilterButton> m_buttons = new List<DeckBuilderFilterButton>();
    private List<GameObject> m_dividers = new List<GameObject>();
    /// <summary>
    /// Matches a button's Index, or is -1 after Init until a filter is chosen.
    /// </summary>
    private int m_activeIndex = 0;

    private bool m_showing = false;
    private bool m_allowInput = true;

    /// <summary>
    /// Raised only when the active index actually changes.
    /// </summary>
    public IndexDelegate OnFilterSelected;

    public int ActiveIndex => m_activeIndex;
    public bool IsEmpty => m_buttons.Count == 0;
    public bool AllowInput 
    {
        get { return m_allowInput; }
        set { m_allowInput = value; }
    }

    protected override NavBarControlSet ControlSet => m_controlSet;

    protected override void OnEnable()
    {
        base.OnEnable();

        // Input is subscribed only while enabled, so a disabled bar ignores button presses.
        UIInputManager.OnInputButton += OnInputButton;
    }

    protected override void OnDisable()
    { 
        base.OnDisable();

        UIInputManager.OnInputButton -= OnInputButton;
    }

    protected override void Start()
    {
        base.Start();

        // setup nav buttons
        NavBarButton.Data rightKeyData = new NavBarButton.Data
        {
            Action = Next,
            AllowKMInput = false
        };

        m_controlSet.RightButton.Set(rightKeyData);

        NavBarButton.Data leftKeyData = new NavBarButton.Data
        {
            Action = Prev,
            AllowKMInput = false
        };

        m_controlSet.LeftButton.Set(leftKeyData);

        // The device-class event is subscribed in Start and removed in OnDestroy, so the control
        // set keeps tracking the device while the bar is disabled.
        Fentera.InputManager.OnInputDeviceClassChanged += OnControlSchemeChanged;
        // Sets the initial state, because the event fires only on later changes.
        UpdateControlSet(Fentera.InputManager.ActiveDeviceClass);
    }

    private void OnDestroy()
    {
        Fentera.InputManager.OnInputDeviceClassChanged -= OnControlSchemeChanged;
    }

    private void OnInputButton(InputButton a_inputButton)
    {
        // Presses are ignored while the bar is hidden, so the same buttons can drive other
        // screens.
        if (!IsVisible)
            return;

        if (ControlSet is DeckBuilderFilterBarControlSet &&
            m_controlSet != null)
        {
            // left
            var leftButton = m_controlSet.LeftButton;

            // Each nav button decides through CanPress whether this input is its own; a match is
            // treated as a selection with no source selectable.
            if (leftButton.CanPress(a_inputButton))
                leftButton.OnSelected(null);

            // right
            var rightButton = m_controlSet.RightButton;

            if (rightButton.CanPress(a_inputButton))
                rightButton.OnSelected(null);
        }
    }

    #region Init
    public void Init(IEnumerable<DeckBuilderFilter> a_filters)
    {
        // remove current
        for (int i = m_buttons.Count - 1; i >= 0; i--)
            UnityEngine.Object.DestroyImmediate(m_buttons[i].gameObject);

        m_buttons.Clear();

        for (int i = m_dividers.Count - 1; i >= 0; i--)
            UnityEngine.Object.DestroyImmediate(m_dividers[i]);

        m_dividers.Clear();

        m_grid.Reposition();

        // new
        m_activeIndex = -1;
        int numFilters = 0;
        int numDividers = 0;

        foreach (var filter in a_filters)
        {
            // divider
            if (numFilters > 0)
            {
                GameObject divider = ObjectUtils.Instantiate(m_dividerPrefab, m_grid.transform, true);
                m_dividers.Add(divider);
                numDividers++;
            }

            // numFilters is the button's position, which is later compared with m_activeIndex.
            CreateButton(filter, numFilters);

            numFilters++;
        }

        // any filters to show
        if (numFilters > 0)
        {
            // update grid cell width
            m_grid.cellWidth = (float)m_underline.width / (float)(numFilters + numDividers + 1);
            m_grid.Reposition();

            var gridPosition = m_grid.transform.position;
            // Only x is taken from the underline; the grid keeps its own y and z.
            gridPosition.x = m_underline.transform.position.x;
            m_grid.transform.position = gridPosition;

            Transition.SetAutoShow();
        }
        else
        {
            // An empty filter list hides the bar instead of showing an empty row.
            Transition.SetAutoHide(true);
        }
    }

    private void CreateButton(DeckBuilderFilter a_filter, int a_index)
    {
        var button = ObjectUtils.Instantiate<DeckBuilderFilterButton>(m_buttonPrefab, m_grid.transform, true);
        // Adding the button to the selectable group lets it be navigated with the other buttons.
        m_selectableGroup.Add(button.Selectable);

        button.Init(a_filter, a_index);
        button.OnSelected += OnButtonSelected;
        button.ShowActive(false);

        m_buttons.Add(button);
    }
    #endregion

    /// <summary>
    /// Sets the highlight by comparing each button's Index, not its list position. An index with no
    /// matching button clears every highlight but is still stored and reported.
    /// </summary>
    public void SetActiveIndex(int a_index)
    {
        if (a_index == m_activeIndex)
            return;

        m_activeIndex = a_index;

        for (int i = 0; i < m_buttons.Count; i++)
        {
            var button = m_buttons[i];
            button.ShowActive(button.Index == m_activeIndex);
        }

        if (OnFilterSelected != null)
            OnFilterSelected(m_activeIndex);
    }

    private void OnButtonSelected(DeckBuilderFilterButton a_button)
    {
        SetActiveIndex(a_button.Index);
    }

    private void OnControlSchemeChanged(InputDeviceClass a_deviceClass)
    {
        UpdateControlSet(a_deviceClass);
    }

    /// <summary>
    /// Shows the left and right controls only for controllers, then refreshes each control so it
    /// reflects the new device.
    /// </summary>
    private void UpdateControlSet(InputDeviceClass a_deviceClass)
    {
        ControlSet.gameObject.SetActive(a_deviceClass == InputDeviceClass.Controller);

        foreach(var control in ControlSet.AllControls)
            control.Refresh();
    }

    #region NavBar Buttons
    /// <summary>
    /// Steps one filter to the right and stops at the last one. From the -1 state after Init, this
    /// moves to index 0.
    /// </summary>
    private void Next(UISelectable a_selectable)
    {
        if (!AllowInput)
            return;

        int activeIndex = ActiveIndex;

        if (activeIndex < m_buttons.Count - 1)
            SetActiveIndex(activeIndex + 1);
    }

    /// <summary>
    /// Steps one filter to the left and stops at index 0. From -1 it does nothing.
    /// </summary>
    private void Prev(UISelectable a_selectable)
    {
        if (!AllowInput)
            return;

        int activeIndex = ActiveIndex;

        if (activeIndex > 0)
            SetActiveIndex(activeIndex - 1);
    }
    #endregion

    /// <summary>
    /// a_condition returns true for filters that should look empty; each button's label colour
    /// follows the result.
    /// </summary>
    public void UpdateFilterAppearance(Func<DeckBuilderFilter, bool> a_condition)
    {
        for (int i = 0; i < m_buttons.Count; i++)
        {
            var button = m_buttons[i];
            button.Empty = a_condition(button.Filter);
        }
    }
}
