// Stand-in for InControl's KeyBindingSource: a binding to a key combination on the keyboard the host sets.
namespace InControl
{
    public class KeyBindingSource : BindingSource
    {
        public KeyBindingSource(KeyCombo a_keyCombo)
        {
            Control = a_keyCombo;
        }

        public KeyBindingSource(params Key[] a_keys)
        {
            Control = new KeyCombo(a_keys);
        }

        public KeyCombo Control { get; private set; }

        public override string Name { get { return Control.ToString(); } }
        public override string DeviceName { get { return "Keyboard"; } }
        public override InputDeviceClass DeviceClass { get { return InputDeviceClass.Keyboard; } }
        public override InputDeviceStyle DeviceStyle { get { return InputDeviceStyle.Unknown; } }
        public override BindingSourceType BindingSourceType { get { return BindingSourceType.KeyBindingSource; } }

        internal override float GetValue(InputDevice a_device)
        {
            return Control.IsPressed ? 1.0f : 0.0f;
        }

        internal override string Save()
        {
            return "Key:" + Control.Save();
        }

        public override bool Equals(object a_other)
        {
            var other = a_other as KeyBindingSource;
            return other != null && other.Control.Equals(Control);
        }

        public override int GetHashCode()
        {
            return Control.GetHashCode();
        }
    }
}
