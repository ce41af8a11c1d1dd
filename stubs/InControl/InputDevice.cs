// Stand-in for InControl's InputDevice: a gamepad whose controls hold the values the host's input script sets; edges are computed on each InputManager update.
using System;
using System.Collections.Generic;
using System.Text;

namespace InControl
{
    public class InputDevice
    {
        public static readonly InputDevice Null = new InputDevice("None", InputDeviceClass.Unknown, InputDeviceStyle.Unknown);

        private readonly Dictionary<InputControlType, InputControl> m_controls = new Dictionary<InputControlType, InputControl>();

        internal InputDevice(string a_name, InputDeviceClass a_deviceClass, InputDeviceStyle a_deviceStyle)
        {
            Name = a_name;
            DeviceClass = a_deviceClass;
            DeviceStyle = a_deviceStyle;
            foreach (InputControlType type in Enum.GetValues(typeof(InputControlType)))
            {
                m_controls[type] = new InputControl(SplitWords(type.ToString()), type);
            }
            LeftStick = new TwoAxisInputControl();
            RightStick = new TwoAxisInputControl();
            DPad = new TwoAxisInputControl();
        }

        public string Name { get; private set; }
        public InputDeviceClass DeviceClass { get; private set; }
        public InputDeviceStyle DeviceStyle { get; private set; }
        public bool IsAttached { get; internal set; }

        public TwoAxisInputControl LeftStick { get; private set; }
        public TwoAxisInputControl RightStick { get; private set; }
        public TwoAxisInputControl DPad { get; private set; }

        public InputControl LeftStickButton { get { return GetControl(InputControlType.LeftStickButton); } }
        public InputControl RightStickButton { get { return GetControl(InputControlType.RightStickButton); } }
        public InputControl LeftTrigger { get { return GetControl(InputControlType.LeftTrigger); } }
        public InputControl RightTrigger { get { return GetControl(InputControlType.RightTrigger); } }
        public InputControl LeftBumper { get { return GetControl(InputControlType.LeftBumper); } }
        public InputControl RightBumper { get { return GetControl(InputControlType.RightBumper); } }
        public InputControl Action1 { get { return GetControl(InputControlType.Action1); } }
        public InputControl Action2 { get { return GetControl(InputControlType.Action2); } }
        public InputControl Action3 { get { return GetControl(InputControlType.Action3); } }
        public InputControl Action4 { get { return GetControl(InputControlType.Action4); } }

        public bool MenuWasPressed
        {
            get
            {
                return GetControl(InputControlType.Back).WasPressed || GetControl(InputControlType.Start).WasPressed
                    || GetControl(InputControlType.Select).WasPressed || GetControl(InputControlType.System).WasPressed
                    || GetControl(InputControlType.Options).WasPressed || GetControl(InputControlType.Pause).WasPressed
                    || GetControl(InputControlType.Menu).WasPressed || GetControl(InputControlType.Share).WasPressed
                    || GetControl(InputControlType.View).WasPressed;
            }
        }

        public bool AnyButtonWasPressed
        {
            get
            {
                foreach (InputControl control in m_controls.Values)
                {
                    if (control.IsButton && control.WasPressed)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsActive
        {
            get
            {
                foreach (InputControl control in m_controls.Values)
                {
                    if (control.IsPressed || control.HasChanged)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public InputControl GetControl(InputControlType a_controlType)
        {
            InputControl control;
            return m_controls.TryGetValue(a_controlType, out control) ? control : m_controls[InputControlType.None];
        }

        /// <summary>
        /// Both vibration methods have empty bodies here, so no device ever rumbles; in InControl,
        /// device types such as XInput devices send the intensity to the motors.
        /// </summary>
        public void Vibrate(float a_intensity)
        {
        }

        public void StopVibration()
        {
        }

        internal IEnumerable<InputControl> Controls
        {
            get { return m_controls.Values; }
        }

        internal void SetValue(InputControlType a_controlType, float a_value)
        {
            if (a_controlType != InputControlType.None)
            {
                m_controls[a_controlType].RawValue = a_value;
            }
        }

        internal bool Commit()
        {
            bool changed = false;
            foreach (InputControl control in m_controls.Values)
            {
                control.CommitWithValue(control.RawValue);
                changed |= control.HasChanged;
            }
            LeftStick.Commit(Axis(InputControlType.LeftStickLeft, InputControlType.LeftStickRight), Axis(InputControlType.LeftStickDown, InputControlType.LeftStickUp));
            RightStick.Commit(Axis(InputControlType.RightStickLeft, InputControlType.RightStickRight), Axis(InputControlType.RightStickDown, InputControlType.RightStickUp));
            DPad.Commit(Axis(InputControlType.DPadLeft, InputControlType.DPadRight), Axis(InputControlType.DPadDown, InputControlType.DPadUp));
            return changed;
        }

        private float Axis(InputControlType a_negative, InputControlType a_positive)
        {
            return m_controls[a_positive].Value - m_controls[a_negative].Value;
        }

        internal static string SplitWords(string a_name)
        {
            var builder = new StringBuilder();
            for (int i = 0; i < a_name.Length; ++i)
            {
                char c = a_name[i];
                if (i > 0 && ((char.IsUpper(c) && !char.IsUpper(a_name[i - 1])) || (char.IsDigit(c) && !char.IsDigit(a_name[i - 1]))))
                {
                    builder.Append(' ');
                }
                builder.Append(c);
            }
            return builder.ToString();
        }
    }
}
