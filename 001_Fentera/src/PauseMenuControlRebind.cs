using UnityEngine;

/// <summary>
/// Rules shared by the control rebinding screens.
/// </summary>
public static class PauseMenuControlRebind
{
    /// <summary>
    /// Set when a binding has changed and the profile collection still has to be saved; saving
    /// the collection clears it.
    /// </summary>
    public static bool REQUIRES_SAVE = false;

    /// <summary>
    /// Prefix of the actions that exist for keyboard and mouse only.
    /// </summary>
    private const string k_keyboardMousePrefix = "KBM";

    /// <summary>
    /// Whether the action is shown and rebound for the control method. Keyboard and mouse actions
    /// (named KBM...) are left out for controllers; every action is allowed otherwise.
    /// </summary>
    public static bool IsAllowedAction(string a_actionName, UserInputControl.ControlMethod a_controlMethod)
    {
        if (string.IsNullOrEmpty(a_actionName))
        {
            return false;
        }

        if (a_controlMethod == UserInputControl.ControlMethod.Controller)
        {
            return !a_actionName.StartsWith(k_keyboardMousePrefix);
        }

        return true;
    }
}
