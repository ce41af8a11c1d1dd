/*
 * Scales all child lights together relative to the intensities they had when cached.
 * CacheIntensities records each Light that GetComponentsInChildren returns, which by default
 * leaves out inactive children. SetRelativeIntensity multiplies those stored values, so calls
 * don't compound: a light cached at 2 becomes 1 after 0.5 and then 4 after 2.
 */
using UnityEngine;

public class LightGroup : MonoBehaviour
{
    private LightIntensity[] m_lightIntensity;
    private void Awake()
    {
        CacheIntensities();
    }

    public void CacheIntensities()
    {
        // This guard keeps the first recorded values, so a later call cannot record intensities
        // that are already scaled.
        if (m_lightIntensity != null) return;
        var lights = GetComponentsInChildren<Light>();
        m_lightIntensity = new LightIntensity[lights.Length];
        for (int i = 0; i < lights.Length; i++)
        {
            var currLight = lights[i];
            m_lightIntensity[i].Light = currLight;
            m_lightIntensity[i].Intensity = currLight.intensity;
            m_lightIntensity[i].name = currLight.name;
        }
    }

    public void SetRelativeIntensity(float a_intensity)
    {
        for (var i = 0; i < m_lightIntensity.Length; i++)
        {
            var lightIntensity = m_lightIntensity[i];
            lightIntensity.Light.intensity = (lightIntensity.Intensity * a_intensity);
        }
    }

    [System.Serializable]
    private struct LightIntensity
    {
        public Light Light;
        public float Intensity;
        public string name;
    }
}
