/*
 * Keeps at most one ControlDiagram visible, chosen from the active input device: the keyboard and
 * mouse diagram, the first controller diagram that supports the device style, or the fallback. It
 * listens to InControl's active device changes and to Fentera.InputManager's device class changes.
 * SetControlDiagram is the single place that swaps the active diagram. Highlight, hide and clear
 * requests go to every diagram except the fallback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using InControl;
using Fentera.Settings;

public class ControlDiagramManager : MonoBehaviour
{
    [SerializeField]
    private ControlDiagram m_kbMouseDiagram;

    [SerializeField]
    private ControlDiagram[] m_controlDiagrams;

    [SerializeField]
    private ControlDiagram m_fallbackDiagram;

    private ControlDiagram m_currentDiagram;

    /// <summary>
    /// Yields the controller diagrams in array order, then the keyboard and mouse diagram; the
    /// fallback is not included.
    /// </summary>
    private IEnumerable<ControlDiagram> Diagrams
    {
        get
        {
            foreach (var diagram in m_controlDiagrams)
            {
                yield return diagram;
            }

            yield return m_kbMouseDiagram;
        }
    }

    /// <summary>
    /// Every diagram starts inactive, so the first SetControlDiagram call is what shows one.
    /// </summary>
    private void Awake()
    {
        foreach (var diagram in m_controlDiagrams)
        {
            diagram.gameObject.SetActive(false);
        }

        m_kbMouseDiagram.gameObject.SetActive(false);
        m_fallbackDiagram.gameObject.SetActive(false);

        // Selects from InControl's device before OnEnable subscribes; OnEnable then selects again
        // from Fentera.InputManager's class, and the same-diagram check makes a matching result a
        // no-op.
        InputManagerOnOnActiveDeviceChanged(InputManager.ActiveDevice);
    }

    private void OnEnable()
    {
        InputManager.OnActiveDeviceChanged += InputManagerOnOnActiveDeviceChanged;

        Fentera.InputManager.OnInputDeviceClassChanged += OnInputChanged;
        this.OnInputChanged(Fentera.InputManager.ActiveDeviceClass);
    }

    private void OnDisable()
    {
        InputManager.OnActiveDeviceChanged -= InputManagerOnOnActiveDeviceChanged;

        Fentera.InputManager.OnInputDeviceClassChanged -= OnInputChanged;
    }

    /// <summary>
    /// Repeats the OnDisable removals; removing a handler that is no longer subscribed does nothing
    /// for C# events.
    /// </summary>
    private void OnDestroy()
    {
        InputManager.OnActiveDeviceChanged -= InputManagerOnOnActiveDeviceChanged;

        Fentera.InputManager.OnInputDeviceClassChanged -= OnInputChanged;
    }

    private void OnInputChanged(InputDeviceClass a_deviceClass)
    {
        // The controller class still defers to InControl's active device, so if that device is not
        // a controller the keyboard and mouse diagram is chosen.
        if (a_deviceClass == InputDeviceClass.Controller)
        {
            this.InputManagerOnOnActiveDeviceChanged(InputManager.ActiveDevice);
        }
        else
        {
            this.SetControlDiagram(m_kbMouseDiagram);
        }
    }

    private void InputManagerOnOnActiveDeviceChanged(InputDevice a_inputDevice)
    {
        if (a_inputDevice.DeviceClass == InputDeviceClass.Controller)
        {
            if (this.SetController(a_inputDevice.DeviceStyle) == false)
            {
                this.SetControlDiagram(m_fallbackDiagram);
            }
        }
        else
        {
            this.SetControlDiagram(m_kbMouseDiagram);
        }
    }

    private bool SetController(InputDeviceStyle a_inputDeviceStyle)
    {
        SettingsManager settings = SettingsManager.Instance;

        if (settings != null)
        {
            // An override style from the control settings replaces the detected style before any
            // diagram is matched.
            a_inputDeviceStyle = settings.ControlSettings.GetOverrideInputDeviceStyle(a_inputDeviceStyle);
        }

        // The first diagram in the array that supports the style wins. Returning false makes the
        // caller show the fallback diagram.
        foreach (var diagram in m_controlDiagrams)
        {
            if (diagram.Supports(a_inputDeviceStyle) == true)
            {
                this.SetControlDiagram(diagram);

                return true;
            }
        }

        return false;
    }

    private void SetControlDiagram(ControlDiagram a_newDiagram)
    {
        // Choosing the current diagram again does nothing, which avoids deactivating and
        // reactivating it and re-running its OnEnable refresh.
        if (m_currentDiagram == a_newDiagram)
        {
            return;
        }

        if (m_currentDiagram != null)
        {
            m_currentDiagram.gameObject.SetActive(false);

            m_currentDiagram = null;
        }

        m_currentDiagram = a_newDiagram;

        if (m_currentDiagram != null)
        {
            m_currentDiagram.gameObject.SetActive(true);
        }
    }

    public void Clear()
    {
        foreach (var diagram in this.Diagrams)
        {
            diagram.ClearModifiers();
        }
    }

    /// <summary>
    /// Only changes each diagram's lists. A diagram already showing redraws with them the next time
    /// it is enabled.
    /// </summary>
    public void Hide(InputButton a_button)
    {
        foreach (var diagram in this.Diagrams)
        {
            diagram.AddHidden(a_button);
        }
    }

    public void Highlight(InputButton a_button)
    {
        foreach (var diagram in this.Diagrams)
        {
            diagram.AddHighlight(a_button);
        }
    }
}
