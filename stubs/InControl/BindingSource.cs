// Stand-in for InControl's BindingSource: one input a player action is bound to; compared by value.
namespace InControl
{
    public abstract class BindingSource
    {
        public abstract string Name { get; }
        public abstract string DeviceName { get; }
        public abstract InputDeviceClass DeviceClass { get; }
        public abstract InputDeviceStyle DeviceStyle { get; }
        public abstract BindingSourceType BindingSourceType { get; }

        internal abstract float GetValue(InputDevice a_device);
        internal abstract string Save();

        /// <summary>
        /// This stub stores a binding as "Kind:value" text and rebuilds it here; InControl saves
        /// and loads bindings with a binary writer and reader instead.
        /// </summary>
        internal static BindingSource Load(string a_text)
        {
            int split = a_text.IndexOf(':');
            if (split < 0)
            {
                return null;
            }
            string kind = a_text.Substring(0, split);
            string value = a_text.Substring(split + 1);
            switch (kind)
            {
                case "Device":
                    InputControlType control;
                    return System.Enum.TryParse(value, out control) ? new DeviceBindingSource(control) : null;
                case "Key":
                    KeyCombo combo;
                    return KeyCombo.TryParse(value, out combo) ? new KeyBindingSource(combo) : null;
                case "Mouse":
                    Mouse button;
                    return System.Enum.TryParse(value, out button) ? new MouseBindingSource(button) : null;
                default:
                    return null;
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
