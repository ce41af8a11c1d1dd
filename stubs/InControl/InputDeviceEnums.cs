// Stand-in for InControl's InputDeviceClass, InputDeviceStyle and BindingSourceType enums.
namespace InControl
{
    public enum InputDeviceClass
    {
        Unknown = 0,
        Controller,
        Keyboard,
        Mouse,
        KeyboardAndMouse,
    }

    public enum InputDeviceStyle
    {
        Unknown = 0,
        Xbox360,
        XboxOne,
        PlayStation3,
        PlayStation4,
    }

    public enum BindingSourceType
    {
        None = 0,
        DeviceBindingSource,
        KeyBindingSource,
        MouseBindingSource,
    }
}
