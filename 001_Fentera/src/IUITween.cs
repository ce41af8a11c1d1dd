using UnityEngine;

/// <summary>
/// Base contract for panel show/hide animations.
/// </summary>
public abstract class IUITween : MonoBehaviour
{
    // Indicates whether the setting autoShow should be used
    public abstract bool autoShow { get; }

    // Play the show transition
    public abstract float Show();

    // Play the hide transition
    public abstract float Hide();

    // Snap the transition to a show state
    public abstract void SnapShow();

    // Snap the transitions to a hide state
    public abstract void SnapHide();
}
