// Stand-in for InControl's MouseBindingSource: a binding to a mouse button, read from the engine's mouse state.
namespace InControl
{
    public class MouseBindingSource : BindingSource
    {
        public MouseBindingSource(Mouse a_control)
        {
            Control = a_control;
        }

        public Mouse Control { get; private set; }

        public override string Name { get { return InputDevice.SplitWords(Control.ToString()); } }
        public override string DeviceName { get { return "Mouse"; } }
        public override InputDeviceClass DeviceClass { get { return InputDeviceClass.Mouse; } }
        public override InputDeviceStyle DeviceStyle { get { return InputDeviceStyle.Unknown; } }
        public override BindingSourceType BindingSourceType { get { return BindingSourceType.MouseBindingSource; } }

        internal static bool IsDown(Mouse a_button)
        {
            return a_button != Mouse.None && UnityEngine.Input.GetMouseButton((int)a_button - 1);
        }

        internal override float GetValue(InputDevice a_device)
        {
            return IsDown(Control) ? 1.0f : 0.0f;
        }

        internal override string Save()
        {
            // Bindings are written here as a text token such as "Mouse:" followed by the control
            // name, while InControl's binding sources save themselves through a BinaryWriter, so
            // the two formats can't read each other.
            return "Mouse:" + Control;
        }

        public override bool Equals(object a_other)
        {
            var other = a_other as MouseBindingSource;
            return other != null && other.Control == Control;
        }

        public override int GetHashCode()
        {
            return Control.GetHashCode();
        }
    }
}
