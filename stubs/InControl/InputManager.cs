// Stand-in for InControl's InputManager: one simulated gamepad and the keyboard, set by the host, committed once per frame (edges, action sets) by a hidden driver.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
    public static class InputManager
    {
        private static InputDevice s_device = NewDevice();
        private static readonly List<InputDevice> s_devices = new List<InputDevice>();
        private static readonly ReadOnlyCollection<InputDevice> s_readOnlyDevices = s_devices.AsReadOnly();
        private static readonly List<PlayerActionSet> s_actionSets = new List<PlayerActionSet>();
        private static readonly HashSet<Key> s_keysHeld = new HashSet<Key>();
        private static HashSet<Key> s_keysNow = new HashSet<Key>();
        private static HashSet<Key> s_keysBefore = new HashSet<Key>();
        private static InputDevice s_activeDevice = InputDevice.Null;
        private static bool s_deviceUsed;
        private static int s_lastUpdateFrame = -1;
        private static InputManagerDriver s_driver;

        private static Action<InputDevice> s_onDeviceAttached;
        private static Action<InputDevice> s_onDeviceDetached;
        private static Action<InputDevice> s_onActiveDeviceChanged;

        public static event Action<InputDevice> OnDeviceAttached
        {
            add { EnsureDriver(); s_onDeviceAttached += value; }
            remove { s_onDeviceAttached -= value; }
        }

        public static event Action<InputDevice> OnDeviceDetached
        {
            add { EnsureDriver(); s_onDeviceDetached += value; }
            remove { s_onDeviceDetached -= value; }
        }

        public static event Action<InputDevice> OnActiveDeviceChanged
        {
            add { EnsureDriver(); s_onActiveDeviceChanged += value; }
            remove { s_onActiveDeviceChanged -= value; }
        }

        public static InputDevice ActiveDevice
        {
            get { EnsureDriver(); return s_activeDevice; }
        }

        public static ReadOnlyCollection<InputDevice> Devices
        {
            get { EnsureDriver(); return s_readOnlyDevices; }
        }

        /// <summary>
        /// Host hook: sets a control of the one simulated gamepad; the value is held until changed. The gamepad attaches on first use.
        /// </summary>
        public static void SetControl(InputControlType a_control, float a_value)
        {
            EnsureDriver();
            s_device.SetValue(a_control, a_value);
            s_deviceUsed = true;
        }

        /// <summary>
        /// Host hook: presses or releases a keyboard key; the state is held until changed.
        /// </summary>
        public static void SetKey(Key a_key, bool a_down)
        {
            EnsureDriver();
            if (a_down)
            {
                s_keysHeld.Add(a_key);
            }
            else
            {
                s_keysHeld.Remove(a_key);
            }
        }

        /// <summary>
        /// Host hook: commits the held values and computes this frame's edges. The hidden driver calls it each frame unless it already ran.
        /// </summary>
        public static void Update()
        {
            EnsureDriver();
            s_lastUpdateFrame = Time.frameCount;

            s_keysBefore = s_keysNow;
            s_keysNow = new HashSet<Key>(s_keysHeld);

            if (s_deviceUsed && !s_device.IsAttached)
            {
                s_device.IsAttached = true;
                s_devices.Add(s_device);
                if (s_onDeviceAttached != null)
                {
                    s_onDeviceAttached(s_device);
                }
            }

            bool deviceChanged = s_device.IsAttached && s_device.Commit();
            if (deviceChanged && s_activeDevice != s_device)
            {
                s_activeDevice = s_device;
                if (s_onActiveDeviceChanged != null)
                {
                    s_onActiveDeviceChanged(s_activeDevice);
                }
            }

            foreach (PlayerActionSet actionSet in s_actionSets.ToArray())
            {
                actionSet.Update();
            }
        }

        internal static void UpdateFromDriver()
        {
            if (s_lastUpdateFrame != Time.frameCount)
            {
                Update();
            }
        }

        internal static bool IsKeyDown(Key a_key)
        {
            return s_keysNow.Contains(a_key);
        }

        internal static IEnumerable<Key> KeysDown
        {
            get { return s_keysNow; }
        }

        internal static void Register(PlayerActionSet a_actionSet)
        {
            EnsureDriver();
            if (!s_actionSets.Contains(a_actionSet))
            {
                s_actionSets.Add(a_actionSet);
            }
        }

        internal static void Unregister(PlayerActionSet a_actionSet)
        {
            s_actionSets.Remove(a_actionSet);
        }

        /// <summary>
        /// As InControl's manager resets the input manager when it goes: no gamepad attached, nothing held, no action
        /// sets; the next use attaches a new gamepad.
        /// </summary>
        internal static void ResetInternal()
        {
            s_device = NewDevice();
            s_devices.Clear();
            s_actionSets.Clear();
            s_keysHeld.Clear();
            s_keysNow = new HashSet<Key>();
            s_keysBefore = new HashSet<Key>();
            s_activeDevice = InputDevice.Null;
            s_deviceUsed = false;
            s_lastUpdateFrame = -1;
            s_driver = null;
        }

        private static InputDevice NewDevice()
        {
            return new InputDevice("Simulated Controller", InputDeviceClass.Controller, InputDeviceStyle.Unknown);
        }

        private static void EnsureDriver()
        {
            if (s_driver == null)
            {
                var driverObject = new GameObject("InControl");
                driverObject.hideFlags = HideFlags.HideAndDontSave;
                UnityEngine.Object.DontDestroyOnLoad(driverObject);
                s_driver = driverObject.AddComponent<InputManagerDriver>();
            }
        }
    }

    internal sealed class InputManagerDriver : MonoBehaviour
    {
        private void Update()
        {
            InputManager.UpdateFromDriver();
        }

        /// <summary>
        /// The engine's reset tears the driver down with the scene: the next start finds the input as a new process does.
        /// </summary>
        private void OnDestroy()
        {
            InputManager.ResetInternal();
        }
    }
}
