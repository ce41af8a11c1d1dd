using Fentera;
using UnityEngine;

/// <summary>
/// Debug views of the main camera listed under the "Graphics" category. Turning one on adds its
/// visualiser to the main camera; turning it off removes it. A visualiser that switches itself off
/// clears its toggle again. The views are not kept between sessions.
/// </summary>
public static class DebugMenu_Graphics
{
    private const string k_category = "Graphics";

    private static bool s_debugLightOverdraw;
    private static bool s_debugParticleOverdraw;

    [Fentera.Debug("Light Overdraw", "Shows how many lights touch each pixel after the lighting pass")]
    [Fentera.DebugCategory(k_category)]
    [Fentera.DebugDontSaveOrLoad]
    public static bool DebugLightOverdraw
    {
        get { return s_debugLightOverdraw; }
        set
        {
            if (s_debugLightOverdraw == value)
            {
                return;
            }

            s_debugLightOverdraw = value;
            SetVisualiser<LightOverdrawVisualiser>(value);
        }
    }

    [Fentera.Debug("Particle Overdraw", "Shows particle overdraw, with the most overlaps in white")]
    [Fentera.DebugCategory(k_category)]
    [Fentera.DebugDontSaveOrLoad]
    public static bool DebugParticleOverdraw
    {
        get { return s_debugParticleOverdraw; }
        set
        {
            if (s_debugParticleOverdraw == value)
            {
                return;
            }

            s_debugParticleOverdraw = value;
            SetVisualiser<ParticleOverdrawVisualiser>(value);
        }
    }

    /// <summary>
    /// The flag is stored before the component is touched, so the visualiser's OnDisable, which
    /// clears the flag, finds it already in step and does not come back here.
    /// </summary>
    private static void SetVisualiser<T>(bool a_enabled) where T : MonoBehaviour
    {
        Camera camera = Camera.main;
        if (camera == null)
        {
            return;
        }

        T visualiser = camera.GetComponent<T>();
        if (a_enabled)
        {
            if (visualiser == null)
            {
                camera.gameObject.AddComponent<T>();
            }
            else
            {
                visualiser.enabled = true;
            }
        }
        else if (visualiser != null)
        {
            Object.Destroy(visualiser);
        }
    }
}
