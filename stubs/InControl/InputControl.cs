// Stand-in for InControl's InputControl: one control of a device, holding the raw value set for it until it changes.
namespace InControl
{
    public class InputControl : OneAxisInputControl
    {
        public InputControl(string a_handle, InputControlType a_target)
        {
            Handle = a_handle;
            Target = a_target;
        }

        public string Handle { get; private set; }
        public InputControlType Target { get; private set; }

        internal float RawValue { get; set; }

        internal bool IsButton
        {
            get
            {
                switch (Target)
                {
                    case InputControlType.None:
                    case InputControlType.LeftStickUp:
                    case InputControlType.LeftStickDown:
                    case InputControlType.LeftStickLeft:
                    case InputControlType.LeftStickRight:
                    case InputControlType.RightStickUp:
                    case InputControlType.RightStickDown:
                    case InputControlType.RightStickLeft:
                    case InputControlType.RightStickRight:
                    case InputControlType.LeftTrigger:
                    case InputControlType.RightTrigger:
                        return false;
                    default:
                        return true;
                }
            }
        }
    }
}
