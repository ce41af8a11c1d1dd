/*
 * Drives a light's intensity from Update using a small tween state. StartTween records the current
 * intensity as the start point, along with the target, duration and delay, and m_time then counts
 * up from zero. Each frame the curve is sampled at (elapsed minus delay) divided by duration and
 * interpolated unclamped, so a curve overshooting 0..1 pushes past the endpoints. Every finished
 * tween ends in SetIntensity, which disables the light at zero.
 */
using UnityEngine;

/// <summary>
/// Fades a light between off and its shown intensity. Show fades it in (after an optional
/// delay), Hide fades it out; the light is disabled while fully off.
/// </summary>
public class LightIntensityTween : MonoBehaviour
{
    [SerializeField]
    private Light m_light;

    [SerializeField]
    private float m_shownIntensity = 1f;

    [SerializeField]
    private float m_showDuration = 0.5f;

    [SerializeField]
    private float m_hideDuration = 0.5f;

    [SerializeField]
    private AnimationCurve m_curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    [SerializeField]
    private bool m_startShown;

    private float m_from;
    private float m_to;
    private float m_duration;
    private float m_delay;
    /// <summary>
    /// -1 marks that no tween is running; Update returns at once while it is negative.
    /// </summary>
    private float m_time = -1f;

    private void Awake()
    {
        if (m_light == null)
        {
            m_light = GetComponent<Light>();
        }
        SetIntensity(m_startShown ? m_shownIntensity : 0f);
    }

    /// <summary>
    /// Fades the light in after a_delay seconds.
    /// </summary>
    public void Show(float a_delay = 0f)
    {
        StartTween(m_shownIntensity, m_showDuration, a_delay);
    }

    public void Hide()
    {
        StartTween(0f, m_hideDuration, 0f);
    }

    private void StartTween(float a_to, float a_duration, float a_delay)
    {
        if (m_light == null)
        {
            return;
        }

        // Starting from the current intensity lets a Hide interrupt a half-finished Show without a
        // jump.
        m_from = m_light.intensity;
        m_to = a_to;
        m_duration = a_duration;
        m_delay = Mathf.Max(0f, a_delay);
        m_time = 0f;

        // With no delay and no duration, the target is applied at once. Otherwise a fade in
        // enables the light now so the ramp is visible, while a fade out leaves the light on until
        // it reaches zero.
        if (m_delay <= 0f && m_duration <= 0f)
        {
            m_time = -1f;
            SetIntensity(m_to);
        }
        else if (a_to > 0f)
        {
            m_light.enabled = true;
        }
    }

    private void Update()
    {
        if (m_time < 0f || m_light == null)
        {
            return;
        }

        m_time += Time.deltaTime;
        float t = m_time - m_delay;
        if (t < 0f)
        {
            return;
        }

        if (m_duration <= 0f || t >= m_duration)
        {
            m_time = -1f;
            SetIntensity(m_to);
            return;
        }

        // Example: fading from 0 to 1 over 0.5 s with the linear curve, 0.2 s after the delay
        // gives curve(0.4) = 0.4 intensity.
        m_light.intensity = Mathf.LerpUnclamped(m_from, m_to, m_curve.Evaluate(t / m_duration));
    }

    private void SetIntensity(float a_intensity)
    {
        if (m_light == null)
        {
            return;
        }
        m_light.intensity = a_intensity;
        m_light.enabled = a_intensity > 0f;
    }
}
