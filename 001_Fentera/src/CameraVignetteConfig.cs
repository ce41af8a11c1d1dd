using System;
using UnityEngine;

/// <summary>
/// One vignette pulse for CameraVignette: its colour, how strong it gets and how long it lasts.
/// </summary>
[Serializable]
public class CameraVignetteConfig
{
    /// <summary>
    /// Seconds the pulse lasts; zero or less shows nothing.
    /// </summary>
    public float Duration = 0.5f;

    public Color Colour = Color.red;

    /// <summary>
    /// The strongest the vignette gets during the pulse.
    /// </summary>
    public float Intensity = 1.0f;

    /// <summary>
    /// Share of Intensity over the pulse, evaluated from 0 to 1.
    /// </summary>
    public AnimationCurve Curve = new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(0.2f, 1.0f), new Keyframe(1.0f, 0.0f));
}
