/*
 * Caches whether the active input device class is anything but Controller, updated from
 * InputManager's static event, so Check only reads a field.
 */
using Fentera;
using InControl;
using UnityEngine;

public class ConditionUsingKeyboard : Condition
{
    private bool m_usingKeyboard;

    private void Awake()
    {
        Fentera.InputManager.OnInputDeviceClassChanged += OnInputChanged;
        // Seeds the cache at once instead of waiting for a change event.
        this.OnInputChanged(Fentera.InputManager.ActiveDeviceClass);
    }

    private void OnDestroy()
    {
        // The static event holds a reference to this handler until it is removed here.
        Fentera.InputManager.OnInputDeviceClassChanged -= OnInputChanged;
    }

    private void OnInputChanged(InputDeviceClass a_deviceClass)
    {
        m_usingKeyboard = a_deviceClass != InputDeviceClass.Controller;
    }

    public override bool Check()
    {
        return m_usingKeyboard;
    }
}
