/*
 * Draws which input drives which action, for either the keyboard or a controller as set in the
 * inspector, by showing, labelling and fading child ControlDiagramElement objects. Init collects
 * the elements once. Each refresh rebuilds the whole display from the current actions and from two
 * lists: highlighted actions and hidden actions. ClearModifiers, AddHighlight and AddHidden change
 * those lists, but the screen only changes at the next Refresh, so set them before the diagram is
 * enabled.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using InControl;

public class ControlDiagram : MonoBehaviour
{
    [SerializeField]
    private UserInputControl.ControlMethod m_controlMethod;

    [SerializeField]
    private InputDeviceStyle[] m_deviceStyles;

    /// <summary>
    /// Collected with inactive children included, because Refresh deactivates elements and a later
    /// search without inactive ones would miss them.
    /// </summary>
    private ControlDiagramElement[] m_controlElements;

    private bool m_initialised;

    /// <summary>
    /// Both lists hold InputButton names as text. The keyboard path compares them with
    /// InputControlsButton.Button names and the controller path with PlayerAction names, so a
    /// modifier only matches an action whose name reads the same.
    /// </summary>
    private List<string> m_highlightedActions = new List<string>();
    private List<string> m_hiddenActions = new List<string>();

    public bool Supports(InputDeviceStyle a_deviceStyle)
    {
        return m_deviceStyles.Contains(a_deviceStyle);
    }

    private void Awake()
    {
        this.Init();
    }

    private void OnEnable()
    {
        // Skipped until Init has collected the elements that Refresh walks. After that, every
        // enable rebuilds the display, so modifiers added while the diagram was hidden take
        // effect.
        if (m_initialised)
        {
            this.Refresh();
        }
    }

    private void Init()
    {
        if (!m_initialised)
        {
            m_initialised = true;

            m_controlElements = GetComponentsInChildren<ControlDiagramElement>(true);

            this.Refresh();
        }
    }

    [ContextMenu("Refresh")]
    private void Refresh()
    {
        if (m_controlMethod == UserInputControl.ControlMethod.Controller)
        {
            RefreshController();
        }
        else
        {
            RefreshKeyboard();
        }
    }

    private void RefreshKeyboard()
    {
        // Every element is shown first. Elements without an InputControlsButton child stay shown
        // and are never faded or hidden.
        foreach (var element in m_controlElements)
        {
            element.Display();

            InputControlsButton icb = element.GetComponentInChildren<InputControlsButton>();

            if (icb != null)
            {
                icb.UpdateDisplay();

                string actionId = icb.Button.ToString();

                // If there is at least one highlight, listed actions stay opaque and all others
                // drop to 0.25 alpha; if there are none, everything is opaque. Hiding is checked
                // after alpha, so an action that is both highlighted and hidden is still
                // deactivated.
                if (m_highlightedActions.Count > 0)
                {
                    if (m_highlightedActions.Contains(actionId) == true)
                    {
                        element.SetAlpha(1f);
                    }
                    else
                    {
                        element.SetAlpha(0.25f);
                    }
                }
                else
                {
                    element.SetAlpha(1f);
                }

                if (m_hiddenActions.Count > 0 &&
                    m_hiddenActions.Contains(actionId) == true)
                {
                    element.Clear();
                }
            }
        }
    }

    private void RefreshController()
    {
        // All elements start hidden, so only controls bound to an allowed combat action end up
        // visible. If the input manager instance is missing, the diagram stays empty.
        foreach (var element in m_controlElements)
        {
            element.Clear();
        }

        if (Fentera.InputManager.Instance != null)
        {
            List<PlayerAction> allActions = Fentera.InputManager.Instance.CombatActionSet.Actions.ToList();

            foreach (var action in allActions)
            {
                if (PauseMenuControlRebind.IsAllowedAction(action.Name, m_controlMethod) == true)
                {
                    var controllerBind = UIManager.Instance.GetControllerBinding(action);

                    if (controllerBind != null)
                    {
	                    // The primary control is matched across all elements first;
	                    // SecondaryControls lists are searched only if no element has it as
	                    // ControlType. If two actions land on the same element, the later one
	                    // overwrites its label and alpha.
	                    var foundElement = m_controlElements.FirstOrDefault(c => c.ControlType == controllerBind.InputControlType);

                        if (foundElement == null)
                        {
	                        foundElement = m_controlElements.FirstOrDefault(c => c.SecondaryControls.Contains(controllerBind.InputControlType));
                        }

                        if (foundElement != null)
                        {
                            foundElement.Refresh(action);

							if (m_highlightedActions.Count > 0)
                            {
                                if (m_highlightedActions.Contains(action.Name) == true)
                                {
                                    foundElement.SetAlpha(1f);
                                }
                                else
                                {
                                    foundElement.SetAlpha(0.25f);
                                }
                            }
                            else
                            {
                                foundElement.SetAlpha(1f);
                            }

                            if (m_hiddenActions.Count > 0 &&
                                m_hiddenActions.Contains(action.Name) == true)
                            {
                                foundElement.Clear();
                            }
                        }
                    }
                }
            }
        }
    }

    public void ClearModifiers()
    {
        m_highlightedActions.Clear();
        m_hiddenActions.Clear();
    }

    public void AddHighlight(InputButton a_button)
    {
        m_highlightedActions.Add(a_button.ToString());
    }

    public void AddHidden(InputButton a_button)
    {
        m_hiddenActions.Add(a_button.ToString());
    }
}
