using UnityEngine;

/// <summary>
/// Base of the tweens that a Transition runs to show and hide a screen. Show and Hide start the
/// tween and return the time it takes, delays included; the snaps jump straight to either end.
/// </summary>
public abstract class IMenuTween : MonoBehaviour
{
    /// <summary>
    /// Delay added before the show tween starts.
    /// </summary>
    public abstract float ShowDelay { get; set; }

    /// <summary>
    /// Delay added before the hide tween starts.
    /// </summary>
    public abstract float HideDelay { get; set; }

    /// <summary>
    /// The running tween, or null when the tween is not driven by a GoTween.
    /// </summary>
    public abstract GoTween currentTween { get; }

    /// <summary>
    /// Starts the show tween after a_delay plus the tween's own delay.
    /// </summary>
    /// <returns>The time until the tween ends.</returns>
    public abstract float Show(float a_delay);

    /// <summary>
    /// Starts the hide tween.
    /// </summary>
    /// <returns>The time until the tween ends.</returns>
    public abstract float Hide();

    public abstract void SnapShow();

    public abstract void SnapHide();
}
