using UnityEngine;

/// <summary>
/// A vignette on this camera that pulses with the config last set: its intensity follows the
/// config's curve over the config's duration and then stays at none.
/// </summary>
public class CameraVignette : MonoBehaviour
{
    private CameraVignetteConfig m_config = null;
    private float m_startTime = 0.0f;
    private float m_intensity = 0.0f;
    private Color m_colour = Color.clear;

    /// <summary>
    /// Starts a pulse with the config, replacing the one running.
    /// </summary>
    public void SetConfig(CameraVignetteConfig a_config)
    {
        if (a_config == null || a_config.Duration <= 0.0f)
        {
            return;
        }

        m_config = a_config;
        m_startTime = Time.time;
        m_colour = a_config.Colour;
        UpdateIntensity();
    }

    private void Update()
    {
        if (m_config != null)
        {
            UpdateIntensity();
        }
    }

    private void UpdateIntensity()
    {
        float t = (Time.time - m_startTime) / m_config.Duration;
        if (t >= 1.0f)
        {
            m_intensity = 0.0f;
            m_config = null;
        }
        else
        {
            float curve = m_config.Curve != null ? m_config.Curve.Evaluate(t) : 1.0f - t;
            m_intensity = m_config.Intensity * curve;
        }

        Shader.SetGlobalFloat("_VignetteIntensity", m_intensity);
        Shader.SetGlobalColor("_VignetteColour", m_colour);
    }
}
