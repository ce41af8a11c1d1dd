using System;
using UnityEngine;

/// <summary>
/// Base of the root screen of the pause menu. PauseMenuManager gives the pause and control items
/// their hover handlers through it.
/// </summary>
public abstract class PauseMenuController : MonoBehaviour
{
    /// <summary>
    /// The group that holds the screen's items.
    /// </summary>
    public abstract UISelectableGroup SelectableGroup { get; }

    /// <summary>
    /// Called with the item and true when a control item is hovered, false when it is left.
    /// </summary>
    public abstract Action<UISelectable, bool> OnControlItemSelected { get; set; }

    /// <summary>
    /// Called with the item and true when a pause menu item is hovered, false when it is left.
    /// </summary>
    public abstract Action<UISelectable, bool> OnPauseMenuItemSelected { get; set; }
}
