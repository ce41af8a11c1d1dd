/// <summary>
/// The ways the player controls the game, for choosing which controls to show and rebind.
/// </summary>
public static class UserInputControl
{
    public enum ControlMethod
    {
        Controller,
        KeyboardMouse
    }
}
