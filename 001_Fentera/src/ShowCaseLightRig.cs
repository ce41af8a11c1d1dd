/*
 * Collects every Light under this object once, with the intensity each had at that moment, and
 * scales all of them by one shared fade factor. Show resets the factor to 0 and Update raises it
 * by frame time until it reaches 1. Hide sets it to 0 and disables the lights, and Update then
 * stays idle because m_showing is false.
 */
using UnityEngine;

/// <summary>
/// The lights of a showcase. Show fades them up to the intensity they were made with over the fade
/// time; Hide puts them out at once.
/// </summary>
public class ShowCaseLightRig : MonoBehaviour
{
    [SerializeField]
    private float m_fadeTime = 0.5f;

    private Light[] m_lights;
    private float[] m_intensities;
    /// <summary>
    /// Starting at 1 and showing means Update does nothing until Show or Hide is called.
    /// </summary>
    private float m_fade = 1.0f;
    private bool m_showing = true;

    private void Awake()
    {
        CacheLights();
    }

    private void Update()
    {
        if (!m_showing || m_fade >= 1.0f)
        {
            return;
        }

        // With m_fadeTime 0.5 and frames of 0.1 s the factor goes 0.2, 0.4 and on to 1.0, so a
        // light made at 2.0 shows 0.4 after the first frame; a fade time of 0 or less jumps
        // straight to 1.
        m_fade = m_fadeTime > 0.0f ? Mathf.Min(1.0f, m_fade + Time.deltaTime / m_fadeTime) : 1.0f;
        ApplyFade();
    }

    public void Show()
    {
        // Caching here as well as in Awake lets Show run before Awake has.
        CacheLights();
        m_showing = true;
        m_fade = 0.0f;

        for (int i = 0; i < m_lights.Length; ++i)
        {
            if (m_lights[i] != null)
            {
                m_lights[i].enabled = true;
            }
        }
        ApplyFade();
    }

    public void Hide()
    {
        CacheLights();
        m_showing = false;
        m_fade = 0.0f;
        ApplyFade();

        for (int i = 0; i < m_lights.Length; ++i)
        {
            if (m_lights[i] != null)
            {
                m_lights[i].enabled = false;
            }
        }
    }

    private void CacheLights()
    {
        // Only the first call fills the cache, so lights added under the object afterwards are
        // never faded.
        if (m_lights != null)
        {
            return;
        }

        m_lights = GetComponentsInChildren<Light>(true);
        m_intensities = new float[m_lights.Length];
        for (int i = 0; i < m_lights.Length; ++i)
        {
            m_intensities[i] = m_lights[i].intensity;
        }
    }

    private void ApplyFade()
    {
        for (int i = 0; i < m_lights.Length; ++i)
        {
            if (m_lights[i] != null)
            {
                m_lights[i].intensity = m_intensities[i] * m_fade;
            }
        }
    }
}
