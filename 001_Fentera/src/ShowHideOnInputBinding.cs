/*
 * Keeps one of two objects visible according to the active input device class: the controller
 * object for a controller, and the keyboard and mouse object for anything else. It applies the
 * current class when enabled, then follows change events until disabled.
 */
using Fentera;
using InControl;
using UnityEngine;
using InputManager = Fentera.InputManager;

/// <summary>
/// Simple MonoBehaviour for toggling the action of object depending on what device
/// the user is currently using.
/// </summary>
public class ShowHideOnInputBinding : MonoBehaviour
{
    [SerializeField]
    private Transform m_controller;
    [SerializeField]
    private Transform m_keyboardMouse;

    private void OnEnable()
    {
        UpdateDisplay(InputManager.ActiveDeviceClass);
        InputManager.OnInputDeviceClassChanged += OnInputChanged;
    }

    private void OnDisable()
    {
        InputManager.OnInputDeviceClassChanged -= OnInputChanged;
    }

    private void OnInputChanged(InputDeviceClass a_deviceClass)
    {
        UpdateDisplay(a_deviceClass);
    }
    
    public void UpdateDisplay(InputDeviceClass a_deviceClass)
    {
        // Leaves both objects as they are until the UI and input managers exist.
        if (UIManager.Instance == null || InputManager.Instance == null)
        {
            return;
        }
        
        bool controller = a_deviceClass == InputDeviceClass.Controller;
        m_keyboardMouse.gameObject.SetActive(!controller);
        m_controller.gameObject.SetActive(controller);
    }
}
