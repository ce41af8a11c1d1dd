// Stand-in for InControl's DeviceBindingSource: a binding to one control of the device the action reads.
namespace InControl
{
    public class DeviceBindingSource : BindingSource
    {
        public DeviceBindingSource(InputControlType a_control)
        {
            Control = a_control;
        }

        public InputControlType Control { get; private set; }

        public override string Name { get { return InputDevice.SplitWords(Control.ToString()); } }
        /// <summary>
        /// DeviceName, DeviceClass and DeviceStyle are fixed in this stub, whatever device the
        /// action reads; InControl takes them from the bound action's active device.
        /// </summary>
        public override string DeviceName { get { return "Controller"; } }
        public override InputDeviceClass DeviceClass { get { return InputDeviceClass.Controller; } }
        public override InputDeviceStyle DeviceStyle { get { return InputDeviceStyle.Unknown; } }
        public override BindingSourceType BindingSourceType { get { return BindingSourceType.DeviceBindingSource; } }

        internal override float GetValue(InputDevice a_device)
        {
            return a_device == null ? 0.0f : a_device.GetControl(Control).Value;
        }

        internal override string Save()
        {
            return "Device:" + Control;
        }

        public override bool Equals(object a_other)
        {
            var other = a_other as DeviceBindingSource;
            return other != null && other.Control == Control;
        }

        public override int GetHashCode()
        {
            return Control.GetHashCode();
        }
    }
}
