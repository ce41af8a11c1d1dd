/*
 * Drives the Light on its object from from to to as the UITweener base reports progress, through
 * the value property, which reads 0 and ignores writes when no Light is found.
 */
using UnityEngine;

/// <summary>
/// Tweens the intensity of the Light on the same object.
/// </summary>
[RequireComponent(typeof(Light))]
public class TweenLightIntensity : UITweener
{
    public float from = 1f;
    public float to = 1f;

    private Light m_light;

    public float value
    {
        get
        {
            Light light = CachedLight;
            return light != null ? light.intensity : 0f;
        }
        set
        {
            Light light = CachedLight;
            if (light != null)
            {
                light.intensity = value;
            }
        }
    }

    private Light CachedLight
    {
        get
        {
            if (m_light == null)
            {
                m_light = GetComponent<Light>();
            }
            return m_light;
        }
    }

    protected override void OnUpdate(float a_factor, bool a_isFinished)
    {
        // Mathf.Lerp clamps the factor, so from 0 to 2 at a factor of 0.25 gives 0.5, and a factor
        // past 1 stays at 2.
        value = Mathf.Lerp(from, to, a_factor);
    }
}
